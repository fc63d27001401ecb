using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Core.Helpers
{
    /// <summary>
    /// Asks the API whether it still serves this app version on this platform.
    /// </summary>
    public static class ApiVersionHelper
    {
        /// <summary>
        /// The version is the one the sign-in page shows: VersionName.VersionNumber.
        /// </summary>
        public static Task<bool> CheckIsApiCompatible()
        {
            var version = App.Build.VersionName + "." + App.Build.VersionNumber;
            return App.ExigoMobileApi.LoginService.IsCompatible(version, Device.RuntimePlatform);
        }
    }
}
