/*
 * Carries a login name and password to authenticate a customer.
 */
namespace ObbeTo.RequestModels
{
    public class AuthenticateCustomerMobileRequest
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
    }
}
