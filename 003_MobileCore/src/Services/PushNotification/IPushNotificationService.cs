using System;

namespace Mobile.Core.Services.PushNotification
{
    /// <summary>
    /// Delegate for auto generated notification hub registration ID
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void NotificationRegisteredHandler(object sender, NotificationRegisteredArgs e);

    /// <summary>
    /// Delegate for notifications that have been received.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void NotificationReceivedHandler(object sender, NotificationReceivedArgs e);

    /// <summary>
    /// Device (may) connection state
    /// </summary>
    public enum PushNotificationState
    {
        /// <summary>
        /// Foreground is 0, so it is the default of an unset state.
        /// </summary>
        Foreground,
        Background
    }

    /// <summary>
    /// Register pairs an unregister with a register, while RegisterDevice and RegisterHub take an
    /// explicit device ID. RegisterHub accepts null company and customer IDs. RegisteredCustomerId
    /// is a string, but RegisterHub takes the customer ID as int?, so values must be converted
    /// between the two forms.
    /// </summary>
    public interface IPushNotificationService
    {
        /// <summary>
        /// Init the specified service.
        /// </summary>
        void Init();


        /// <summary>
        /// Occurs when notification registered.
        /// </summary>
        event NotificationRegisteredHandler NotificationRegistered;

        /// <summary>
        /// Occurs when notification was received.
        /// </summary>
        event NotificationReceivedHandler NotificationReceived;
        /// <summary>
        /// LastMessage has a public setter, so any caller can overwrite or clear it.
        /// </summary>
        PushNotificationMessage LastMessage { get; set; }

        /// <summary>
        /// Gets or sets the last received Customer ID (if any).
        /// </summary>
        string RegisteredCustomerId { get; set; }

        /// <summary>
        /// Gets or sets the last received device ID (if any)
        /// </summary>
        string RegisteredDeviceId { get; set; }

        /// <summary>
        /// Gets or sets the device details for the last received device ID.
        /// </summary>
        DeviceModel DeviceDetails { get; set; }

        /// <summary>
        /// Sends an unregister and register request.
        /// </summary>
        void Register();

        /// <summary>
        /// Registers the device on the respective hub using the specifed device ID.
        /// </summary>
        /// <param name="deviceId">Device ID</param>
        /// <returns>true if successful</returns>
        bool RegisterDevice(string deviceId);

        /// <summary>
        /// Unregister the device.
        /// </summary>
        /// <returns>true if successful</returns>
        bool Unregister();

        /// <summary>
        /// Posts the device details to the target notification hub.
        /// </summary>
        /// <param name="deviceId">Device ID</param>
        /// <param name="companyId">Company ID</param>
        /// <param name="customerId">Customer ID</param>
        /// <returns>true if successful</returns>
        bool RegisterHub(string deviceId, int? companyId, int? customerId);

        /// <summary>
        /// Notify takes no arguments, so whatever it shows comes from state already held by the
        /// service.
        /// </summary>
        void Notify();
    }
}
