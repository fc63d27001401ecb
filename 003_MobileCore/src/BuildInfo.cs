using System.Reflection;
using Mobile.Core.Helpers.Interfaces;

namespace Mobile.Core
{
    /// <summary>
    /// The version shown on the sign-in page: the assembly's version, and the platform's build
    /// number when the platform reports one.
    /// </summary>
    public class BuildInfo
    {
        public BuildInfo(IAppVersion appVersion)
        {
            var version = typeof(BuildInfo).GetTypeInfo().Assembly.GetName().Version;
            VersionName = version.ToString(2);
            VersionNumber = appVersion != null ? appVersion.GetBuildNumber() : version.Build.ToString();
        }

        public string VersionName { get; private set; }
        public string VersionNumber { get; private set; }
    }
}
