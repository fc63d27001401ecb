/*
 * Exposes the activity logging preference, starting from the signed-in identity's configuration
 * when the model is created and writing each change to local storage.
 */
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class ManagePrivacyViewModel : ViewModel
    {
        private bool _allowActivityLogging = App.Identity.Configuration.AllowActivityLogging;

        public bool AllowActivityLogging
        {
            get { return _allowActivityLogging; }
            set
            {
                if (_allowActivityLogging == value) return;
                _allowActivityLogging = value;
                App.Sqlite.ToggleActivityLogging(_allowActivityLogging);
                OnPropertyChanged();
            }
        }
    }
}
