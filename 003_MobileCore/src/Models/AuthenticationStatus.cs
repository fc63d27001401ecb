/*
 * Login outcomes; the first five reuse HTTP status codes, while RetailRedirect 10000 lies outside
 * them.
 */
namespace Mobile.Core.Models
{
    public enum AuthenticationStatus
    {
        Authorized = 200,
        Forbidden = 403,
        InvalidCredentials = 400,
        RequestTimeout = 408,
        UnexpectedError = 500,
        RetailRedirect = 10000
    }
}
