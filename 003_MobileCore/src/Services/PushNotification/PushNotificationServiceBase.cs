/*
 * Shared push-notification logic, with the platform-specific registration, hub calls and stored
 * ids left to subclasses. Init subscribes to the "Authenticated" message; each authenticated
 * identity then runs InitRegister on the main thread. InitRegister fills DeviceDetails and calls
 * the hub only when the customer differs from the stored one. RegisterDevice records a new device
 * id, and RequiresHubRegistration reports when device details and a device id are both pending and
 * no hub call has returned true since the last InitRegister. LastMessage persists the latest
 * message through a SQLite repository, OnNotify raises NotificationReceived with it, and
 * RouteNotification navigates for an opened message.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Repositories;
using Mobile.Core.Models;
using Mobile.Core.Settings;
using Mobile.Core.Views;

using Xamarin.Forms;

namespace Mobile.Core.Services.PushNotification
{
    public abstract class PushNotificationServiceBase : IPushNotificationService
    {
        private bool _pendingDeviceDetails;
        private bool _pendingDeviceIdRegistration;
        private bool _registrationCalled = false;
        /// <summary>
        /// Static, so it is shared by every service instance; it is set by Init.
        /// </summary>
        public static bool IsInitialized;
        private PushNotificationMessage _lastMessage;

        public DeviceModel DeviceDetails { get; set; }

        public event NotificationReceivedHandler NotificationReceived;
        public event NotificationRegisteredHandler NotificationRegistered;

        public abstract void Register();
        public abstract bool Unregister();
        public abstract bool RegisterHub(string deviceId, int? companyId = null, int? customerId = null);
        public abstract void Notify();

        public abstract string RegisteredCustomerId { get; set; }
        public abstract string RegisteredDeviceId { get; set; }

        protected PushNotificationServiceBase()
        {
            DeviceDetails = new DeviceModel();
        }
        public void Init() {

            IsInitialized = true;

            MessagingCenter.Subscribe<Identity>(this, "Authenticated", async (Identity identity) =>
            {
                // BeginInvokeOnMainThread returns at once, so the boolean result of InitRegister
                // is discarded.
                Device.BeginInvokeOnMainThread(async () => await InitRegister(identity));
            });
           
        }

        private async Task<bool> InitRegister(Identity identity) {

            if (identity == null) {
                return false;
            }

            // Reset on each login, so RequiresHubRegistration can report true again until a hub
            // call succeeds.
            _registrationCalled = false;

            // An identity with CustomerID 0 registers nothing and returns false.
            if (identity.CustomerID != 0) {

                DeviceDetails.CustomerId = identity.CustomerID;
                // int.Parse needs PushNotificationSettings.CompanyId to hold numeric text;
                // otherwise it throws.
                DeviceDetails.CompanyId = int.Parse(PushNotificationSettings.CompanyId);
                DeviceDetails.PreviousDeviceId = "";

                // Compared as strings: a stored "1234" with CustomerID 1234 skips registration and
                // returns false.
                if (RegisteredCustomerId != DeviceDetails.CustomerId.ToString()) 
                {
                    RegisteredCustomerId = DeviceDetails.CustomerId.ToString();
                    // Reuses the previously stored device id, so the hub call has an id even
                    // before the platform reports one.
                    if (!string.IsNullOrEmpty(RegisteredDeviceId)) {
                        DeviceDetails.DeviceId = RegisteredDeviceId;
                        _pendingDeviceIdRegistration = true;
                    }

                    _pendingDeviceDetails = true;
                    await App.ExigoMobileApi.PushNotificationService.Register();
                    // _registrationCalled becomes true only if RegisterHub returns true, and the
                    // same value is returned.
                    return _registrationCalled = RegisterHub(DeviceDetails.DeviceId, DeviceDetails.CompanyId, DeviceDetails.CustomerId);
                }
            }

            return false;
        }

        public bool RegisterDevice(string deviceId)
        {
            // Only a changed id is recorded, and only then is true returned. The old id becomes
            // PreviousDeviceId.
            if (RegisteredDeviceId != deviceId) 
            {
                // A null stored id is recorded as an empty previous id.
                DeviceDetails.PreviousDeviceId = RegisteredDeviceId ?? "";
                DeviceDetails.DeviceId = deviceId;

                RegisteredDeviceId = deviceId;

                _pendingDeviceIdRegistration = true;
                return true;
            }

            return false;
        }

        public PushNotificationMessage LastMessage
        {
            get { 
                // Every read reloads the latest message from the repository, overwriting the
                // cached field.
                using (var repository = new PushNotificationRepository(DependencyService.Get<ISqliteService>())) {
                    repository.ReadLastMessage(out _lastMessage);
                }
                return _lastMessage;
            }
            set
            {
                _lastMessage = value;
                // A null value is only cached, not persisted, and the next read returns the
                // repository's last stored message instead.
                if (_lastMessage != null)
                {
                    using (var repository = new PushNotificationRepository(DependencyService.Get<ISqliteService>()))
                    {
                        repository.Put(_lastMessage);
                    }
                }
            }
        }

        protected void OnNotify()
        {
            // Reading LastMessage here refreshes _lastMessage from the repository, so handlers
            // receive the stored message.
            if (LastMessage == null)
            {
                return;
            }

            // Copied to a local before the null check, so a handler removed concurrently cannot
            // cause a null invocation.
            NotificationReceivedHandler handler = NotificationReceived;
            handler?.Invoke(this, new NotificationReceivedArgs(_lastMessage));
        }

        public bool RequiresHubRegistration() 
        {
            return _pendingDeviceDetails && _pendingDeviceIdRegistration && !_registrationCalled;
        }

        /// <summary>
        /// Async void: callers cannot await navigation or observe its exceptions.
        /// </summary>
        public static async void RouteNotification(PushNotificationMessage message, bool useDefaultAction = false)
        {
            if (App.Identity == null)
            {
                // Without a signed-in identity, the login page replaces the main page and the
                // message is not routed.
                Application.Current.MainPage = new LoginView();
                return;
            }

            if (useDefaultAction)
            {
                // Going through the enum setter also rewrites the MessageAction string.
                message.MessageActionType = MessageActionType.defaultAction;
            }

            if (App.MasterPage != null)
            {
                // Closes the master-detail menu before navigating.
                App.MasterPage.IsPresented = false;
            }
            
            switch (message.MessageActionType)
            {
                case MessageActionType.urlAction:
                    var targetUrl = message.MessageActionParameters;
                    // Only an absolute, well-formed URI is opened; any other parameter does
                    // nothing.
                    if (Uri.IsWellFormedUriString(targetUrl, UriKind.Absolute))
                    {
                        Device.OpenUri(new Uri(targetUrl));
                    }
                    break;
                default:
                    // Pops the current page before pushing the list page that matches the message
                    // category.
                    await App.Navigation.PopAsync();
                    
                    if (message.IsBusinessActivity)
                    {
                        await App.Navigation.PushAsync(new CustomerWallListView());
                    }
                    else
                    { 
                        await App.Navigation.PushAsync(new PushNotificationListView());
                    }
                    break;
            }
        }
    }

    public class NotificationReceivedArgs : EventArgs {

        public NotificationReceivedArgs(PushNotificationMessage message)
        {
            Message = message;
        }

        public PushNotificationMessage Message { get; set; }
    }

    public class NotificationRegisteredArgs : EventArgs
    {
        public NotificationRegisteredArgs(string deviceID)
        {
            DeviceId = deviceID;
        }

        public string DeviceId { get; set; }
    }
}
