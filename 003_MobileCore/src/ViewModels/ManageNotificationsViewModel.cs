/*
 * Shows and changes whether this device takes push notifications. The flag starts from the
 * identity's configuration; a new value is stored through App.Sqlite, then the platform push
 * service registers or unregisters, and only then is the change notice raised.
 */
using Mobile.Core.Services.PushNotification;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class ManageNotificationsViewModel : ViewModel
    {
        private bool _allowPushNotifications = App.Identity.Configuration.AllowPushNotifications;

        public bool AllowPushNotifications
        {
            get { return _allowPushNotifications; }
            set
            {
                // Setting the value it already holds returns at once, so the push service gets no
                // repeated register or unregister call.
                if (_allowPushNotifications == value) return;
                _allowPushNotifications = value;
                // Each real change is stored, and the device registers for push notifications again
                // or leaves them.
                App.Sqlite.TogglePushNotifications(_allowPushNotifications);
                var push = DependencyService.Get<IPushNotificationService>();
                if (_allowPushNotifications)
                {
                    push.Register();
                }
                else
                {
                    push.Unregister();
                }
                OnPropertyChanged();
            }
        }
    }
}
