/*
 * Holds the login form, checks that both username and password are present, and runs the login
 * call through App.DataService with an HttpClient based at ApiSettings.ApiUrlBase and a 30-second
 * limit. Any failure of that call is reported as a RequestTimeout result rather than thrown. The
 * username is stored locally after every attempt, and a new instance prefills it from there.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mobile.Core.Helpers;
using Mobile.Core.Models;
using Mobile.Core.Models.Authentication;
using Mobile.Core.Settings;

namespace Mobile.Core.ViewModels
{
    public class LoginViewModel : ViewModel
    {
        public LoginViewModel()
        {
            // Username is prefilled only when a stored name exists.
            if (App.Sqlite.GetUserName() != null) Username = App.Sqlite.GetUserName().Name;

            // One HttpClient per view model, passed into each LoginAsync call.
            Client = new HttpClient
            {
                BaseAddress = new Uri(ApiSettings.ApiUrlBase),
            };
            Client.GetAsync("Login/CurrentVersion");
        }

        private string _username;
        private string _password;
        private string _validationErrors;
        private HttpClient _httpClient;
        private bool _allowActivityLogging;

        public string Username
        {
            get { return _username; }
            set
            {
                if (string.Equals(_username, value)) return;
                _username = value;
                // Username, Password and ValidationErrors each raise CanLogin so a bound login
                // control re-evaluates.
                OnPropertyChanged("CanLogin");
                OnPropertyChanged();
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value)) return;
                _password = value;
                OnPropertyChanged("CanLogin");
                OnPropertyChanged();
            }
        }
        public string ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                if (string.Equals(_validationErrors, value)) return;
                _validationErrors = value;
                OnPropertyChanged("CanLogin");
                OnPropertyChanged();
            }
        }
        public HttpClient Client
        {
            get { return _httpClient; }
            set
            {
                if (Equals(_httpClient, value)) return;
                _httpClient = value;
                OnPropertyChanged("Client");
            }
        }

        public bool AllowActivityLogging
        {
            get { return _allowActivityLogging; }
            set
            {
                if (_allowActivityLogging == value) return;
                _allowActivityLogging = value;
                // Each change is written to local storage at once.
                App.Sqlite.ToggleActivityLogging(_allowActivityLogging);
                OnPropertyChanged();
            }
        }

        public bool CanLogin
        {
            get
            {
                // Reading CanLogin also rewrites ValidationErrors, so this getter has side
                // effects. It is set once, so a binding that rereads CanLogin finds it unchanged.
                ValidationErrors = string.IsNullOrEmpty(Username) ? "Please enter a username"
                    : string.IsNullOrEmpty(Password) ? "Please enter a password" : string.Empty;

                // Example: an empty Username gives "Please enter a username" and false whatever
                // the password; Username "x" with an empty Password gives the password message;
                // both filled give an empty string and true.
                return string.IsNullOrEmpty(ValidationErrors);
            }
        }

        /// <summary>
        /// The token goes to the data service, and TimeoutAfter(30000) limits the wait to 30
        /// seconds.
        /// </summary>
        public async Task<LoginResponse> LoginAsync(CancellationToken cancellationToken)
        {
            IsBusy = true;
            LoginResponse authenticationResult;

            try
            {
                authenticationResult = await App.DataService.LoginAsync(Username, Password, Client, cancellationToken)
                    .TimeoutAfter(30000);
            }
            catch
            {
                // Every exception, including timeout and cancellation, becomes a RequestTimeout
                // status, so callers inspect Result.Status instead of catching.
                authenticationResult = new LoginResponse
                {
                    Result =
                        new LoginResult
                        {
                            Status = AuthenticationStatus.RequestTimeout
                        },

                };
            }
            finally
            {
                // IsBusy is cleared before the username is stored.
                IsBusy = false;
            }

            // Runs after success and failure alike, so even a failed attempt stores the typed
            // username.
            App.Sqlite.SaveUserName(new UserName { Name = Username });

            return authenticationResult;
        }

    }
}
