namespace Mobile.Core.Helpers.Interfaces
{
    /// <summary>
    /// The build number comes back only as a string.
    /// </summary>
    public interface IAppVersion
    {
        /// <summary>
        /// Gets the attached application's build version
        /// </summary>
        /// <returns>Application's build version</returns>
        string GetBuildNumber();
    }
}
