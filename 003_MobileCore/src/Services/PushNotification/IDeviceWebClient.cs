using System.Threading.Tasks;

namespace Mobile.Core.Services.PushNotification
{
    /// <summary>
    /// Response payload interface for web calls for the Notification Hub registration.
    /// </summary>
    public interface IDeviceWebClient
    {
        /// <summary>
        /// POST to the specidfied URL with the provided device body.
        /// </summary>
        /// <param name="requestObject">Post body contains device information/></param>
        /// <param name="url">The endpoint to post to.</param>
        Task<bool> PostBodyAsync(DeviceModel requestObject, string url);

        /// <summary>
        /// DELETE to the specified URL.
        /// </summary>
        /// <param name="url">The endpoint to delete.</param>
        Task<bool> DeleteAsync(string url);
    }
}
