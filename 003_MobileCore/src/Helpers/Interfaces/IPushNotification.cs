namespace Mobile.Core.Helpers.Interfaces
{
    /// <summary>
    /// Helper class to activate push notification in apps
    /// </summary>
    public interface IPushNotification
    {
        /// <summary>
        /// Try to activate push notification through toast in app
        /// </summary>
        /// <param name="title">push item title</param>
        /// <param name="message">push item message</param>
        void Push(string title, string message);
    }
}
