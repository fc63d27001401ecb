using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of PushNotificationService; see that class for paths and fallbacks.
    /// </summary>
    public interface IPushNotificationService
    {
        Task<PushNotificationReply> Register();
    }
}
