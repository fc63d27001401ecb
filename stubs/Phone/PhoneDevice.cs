// Stands in for the phone itself (IDevice, handed out by IDeviceFactory) and its own apps (IPhoneService):
// dialer, messages, mail, maps, the share targets and opened addresses are not started; each request
// is recorded in PhoneStandIn.Actions and written to the console, so a person or a test sees it.
using System;
using Mobile.Core;
using Mobile.Core.Models;
using Mobile.Core.Services;
using Mobile.Core.Services.IO;
using Mobile.Core.Services.Media;
using Xamarin.Forms;

namespace Phone
{
    public class PhoneDevice : IDevice, IDeviceFactory, IPhoneService
    {
        // There is one phone.
        public IDevice Create() => this;

        public string Id => "phone-stand-in";
        public string Name => "Phone stand-in";
        public string FirmwareVersion => "1.0";
        public string HardwareVersion => "1.0";
        public string Manufacturer => "none";

        public IPhoneService PhoneService => this;
        public IMediaPicker MediaPicker => DependencyService.Get<IMediaPicker>();

        // Nothing is drawn, heard or stored beside the app's own folder: no display, network monitor,
        // microphone or file manager.
        public IDisplay Display => null;
        public INetwork Network => null;
        public IAudioStream Microphone => null;
        public IFileManager FileManager => null;

        public void LaunchUri(Uri uri) => PhoneStandIn.Act("launch", uri.ToString());

        public void CloseApplication() => PhoneStandIn.Act("close");

        public void StartCall(string phoneNumber) => PhoneStandIn.Act("call", phoneNumber);

        public void StartSMS(string phoneNumber) => PhoneStandIn.Act("sms", phoneNumber);

        public void StartEmail(string emailAddress) => PhoneStandIn.Act("email", emailAddress);

        public void StartNavigation(Address address) =>
            PhoneStandIn.Act("navigation", address?.Address1, address?.City, address?.State, address?.Zip, address?.Country);

        public void ClearWebViewCache() => PhoneStandIn.Act("clear web cache");

        public void StartFacebookShare(string url, string title, string description, string thumbnailUrl) =>
            PhoneStandIn.Act("facebook share", url, title, description, thumbnailUrl);

        public void StartTwitterShare(string title, string url, string via, string hashTags) =>
            PhoneStandIn.Act("twitter share", title, url, via, hashTags);

        public void StartWhatsappShare(string title, string url) => PhoneStandIn.Act("whatsapp share", title, url);

        public void StartEmailShare(string subject, string message) => PhoneStandIn.Act("email share", subject, message);

        public void StartSMSShare(string message) => PhoneStandIn.Act("sms share", message);
    }
}
