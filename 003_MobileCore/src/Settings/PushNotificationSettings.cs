namespace Mobile.Core.Settings
{
    public static class PushNotificationSettings
    {
        /// <summary>
        /// The company the device registers under for push notifications.
        /// </summary>
        public static string CompanyId { get; set; } = "1";
    }
}
