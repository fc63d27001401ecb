/*
 * Collects the report definitions of each type in ReportTypeIDs into one list and shows them in
 * ReportDefinitionCell rows. Tapping a row pushes a ReportView for that definition onto
 * App.Navigation.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels.Reports;
using Xamarin.Forms;

namespace Mobile.Core.Views.Reports
{
    /// <summary>
    /// The member's reports; a tapped one opens in its report page.
    /// </summary>
    public class ReportListView : AuthenticatedContentPage
    {
        /// <summary>
        /// The API's report types of a member's reports (type 3 is the audio recordings).
        /// </summary>
        private static readonly int[] ReportTypeIDs = { 1, 2 };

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
                var reports = new List<ReportDefinition>();
                // The types are fetched one after another and appended in order, so all type 1
                // reports come before type 2 ones. A failure in either call shows the error
                // instead of a partial list.
                foreach (var reportTypeID in ReportTypeIDs)
                    reports.AddRange(await App.DataService.GetReportsAsync(reportTypeID));
                var list = new ListView
                {
                    ItemTemplate = new DataTemplate(typeof(ReportDefinitionCell)),
                    ItemsSource = reports
                };
                list.ItemTapped += async (sender, e) =>
                {
                    await App.Navigation.PushAsync(new ReportView((ReportDefinition)e.Item));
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
