/*
 * Sign-in outcome: a status and error text, plus an identity that failures leave null.
 */
namespace Mobile.Core.Models
{
    public class LoginResponse
    {
        public LoginResult Result { get; set; }
        public Identity Identity { get; set; }
    }

    public class LoginResult
    {
        public AuthenticationStatus Status { get; set; }
        public string Error { get; set; }
    }
}
