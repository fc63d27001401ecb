using System;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels.Reports;
using Xamarin.Forms;

namespace Mobile.Core.Views.Reports
{
    /// <summary>
    /// The member's reports; a tapped one opens in the in-app browser.
    /// </summary>
    public class ReportListView : AuthenticatedContentPage
    {
        /// <summary>
        /// The API's report type of a member's own reports.
        /// </summary>
        private const int MemberReportTypeID = 1;

        public ReportListView()
        {
            Title = Labels.Reports;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            try
            {
                var list = new ListView
                {
                    ItemTemplate = new DataTemplate(typeof(ReportDefinitionCell)),
                    ItemsSource = await App.DataService.GetReportsAsync(MemberReportTypeID)
                };
                list.ItemTapped += async (sender, e) =>
                {
                    var report = (ReportDefinition)e.Item;
                    await App.Navigation.PushAsync(new ExternalWebView(report.Title, App.DataService.FormatReportUrl(report.Url, App.Identity.CustomerID)));
                };
                Content = list;
            }
            catch (Exception ex)
            {
                OnInitializingError(ex);
            }
        }
    }
}
