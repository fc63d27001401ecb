namespace Mobile.Core
{
    /// <summary>
    /// The phone's own apps: dialer, messages, mail, maps and the share targets.
    /// </summary>
    public interface IPhoneService
    {
        void StartCall(string phoneNumber);
        void StartSMS(string phoneNumber);
        void StartEmail(string emailAddress);
        void StartNavigation(Models.Address address);
        void ClearWebViewCache();
        void StartFacebookShare(string url, string title, string description, string thumbnailUrl);
        void StartTwitterShare(string title, string url, string via, string hashTags);
        void StartWhatsappShare(string title, string url);
        void StartEmailShare(string subject, string message);
        void StartSMSShare(string message);
    }
}
