// Stands in for the phone's push service (PushNotificationServiceBase), whose registration with the
// phone maker's push network and the notification hub can't be had here: it hands the app a device
// token of its own, keeps the hub registration on the phone instead of posting it, and lets a test or
// the start deliver a message as the phone would when one arrives: stored, announced, shown (recorded
// in PhoneStandIn.Actions) and routed.
using System;
using Mobile;
using Mobile.Core.Services.PushNotification;

namespace Phone
{
    public class PushService : PushNotificationServiceBase
    {
        public PushService()
        {
            // The phone's push network hands out the device's token when the app starts.
            RegisterDevice(Guid.NewGuid().ToString("N"));
            NotificationReceived += (sender, e) => Received = e.Message;
        }

        public override string RegisteredCustomerId { get; set; }

        public override string RegisteredDeviceId { get; set; }

        // The hub registration this device holds, or null.
        public DeviceModel Hub { get; private set; }

        // The message the phone announced last.
        public PushNotificationMessage Received { get; private set; }

        public override async void Register()
        {
            Unregister();
            try
            {
                var reply = await App.ExigoMobileApi.PushNotificationService.Register();
                RegisteredCustomerId = reply.CustomerID.ToString();
                RegisterHub(RegisteredDeviceId, reply.CompanyID, reply.CustomerID);
            }
            catch (Exception e)
            {
                App.Logger.Error(e);
            }
        }

        public override bool Unregister()
        {
            var registered = Hub != null;
            Hub = null;
            return registered;
        }

        public override bool RegisterHub(string deviceId, int? companyId = null, int? customerId = null)
        {
            if (string.IsNullOrEmpty(deviceId))
                return false;
            Hub = new DeviceModel(customerId ?? 0, companyId ?? 0) { DeviceId = deviceId, PreviousDeviceId = DeviceDetails.PreviousDeviceId };
            return true;
        }

        public override void Notify() => PhoneStandIn.Act("notification", Received?.Title, Received?.Message);

        // A message arrives. Signed out, the person's tap on it opens the app, which routes it after sign-in.
        public void Deliver(PushNotificationMessage message)
        {
            if (App.Identity == null)
            {
                App.QueuedPushIntentMessage = message;
                return;
            }
            LastMessage = message;
            OnNotify();
            Notify();
            RouteNotification(message);
        }
    }
}
