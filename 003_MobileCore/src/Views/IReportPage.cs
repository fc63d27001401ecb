namespace Mobile.Core.Views
{
    /// <summary>
    /// Interface for a report page view
    /// </summary>
    public interface IReportPage
    {
        /// <summary>
        /// Called when the report page has been loaded.
        /// Major logic should happen in this call as the web view can scan the JS environment.
        /// </summary>
        void OnReportLoaded();
    }
}
