using System;
using System.Threading.Tasks;

namespace Mobile.Core.Services
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        ReachableViaUnknownNetwork
    }

    public interface INetwork
    {
        /// <summary>
        /// Checks whether or not the specified hostname is reachable within the given timeout.
        /// </summary>
        Task<bool> IsReachable(string host, TimeSpan timeout);

        Task<bool> IsReachableByWifi(string host, TimeSpan timeout);

        NetworkStatus InternetConnectionStatus();

        /// <summary>
        /// Handlers receive the new status. NotReachable is 0, so an unset NetworkStatus reads as
        /// not reachable.
        /// </summary>
        event Action<NetworkStatus> ReachabilityChanged;
    }
}
