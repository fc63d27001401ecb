/*
 * Carries a user name and password for a login call.
 */
namespace ObbeTo.RequestModels
{
    public class LoginMobileRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
