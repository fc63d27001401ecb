using Mobile.Core.ViewModels.Reports;

namespace Mobile.Core.Views.Reports
{
    /// <summary>
    /// One report in the in-app browser, at the member's own address of it. Once the report has
    /// loaded, the visit is kept among the member's recent report activity.
    /// </summary>
    public class ReportView : ExternalWebView, IReportPage
    {
        public ReportView(ReportDefinition report)
            : base(report.Title, App.DataService.FormatReportUrl(report.Url, App.Identity.CustomerID), false)
        {
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsLoaded) && IsLoaded)
                    OnReportLoaded();
            };
        }

        public void OnReportLoaded()
        {
            App.Sqlite.InsertRecentReportActivity(App.Identity.CustomerID, Title, GetType());
        }
    }
}
