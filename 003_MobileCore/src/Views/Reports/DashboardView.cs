/*
 * Loads the signed-in member's figures for the current monthly period and replaces the loading
 * placeholder with name-value rows. The calls run in sequence because the volumes and the paid
 * rank both need the PeriodID from the first call. A failure in any of them goes to
 * OnInitializingError.
 */
using System;
using System.Linq;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Views.Reports
{
    /// <summary>
    /// The member's current month: the period, its volumes and the rank paid in it.
    /// </summary>
    public class DashboardView : AuthenticatedContentPage
    {
        /// <summary>
        /// The API's period type of calendar months.
        /// </summary>
        private const int MonthlyPeriodTypeID = 2;

        public DashboardView()
        {
            Title = Labels.Dashboard;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();
            try
            {
                var customerID = App.Identity.CustomerID;
                // The current period of the monthly type supplies the PeriodID that the next two
                // calls are scoped to.
                var period = await App.DataService.GetCurrentPeriodAsync(MonthlyPeriodTypeID);
                var volumes = await App.DataService.GetCustomerVolumesAsync(customerID, MonthlyPeriodTypeID, period.PeriodID);
                var rank = await App.DataService.GetCustomerPaidRankAsync(customerID, MonthlyPeriodTypeID, period.PeriodID);

                var layout = new StackLayout { Padding = App.Layouts.Margin, Spacing = App.Layouts.Margin };
                layout.Children.Add(Line(Labels.Period, period.PeriodDescription));
                // A null rank leaves the value label with null text instead of failing.
                layout.Children.Add(Line(Labels.PaidRank, rank?.RankDescription));
                layout.Children.Add(App.Controls.SubheaderLabel(Labels.Volumes));
                // A null Volumes list gives no volume rows. Each value is shown with N0, e.g.
                // 12345.6 becomes 12,346 in en-US.
                foreach (var volume in volumes.Volumes ?? Enumerable.Empty<ObbeTo.ResponseModels.VolumeReply>())
                    layout.Children.Add(Line(volume.Description, volume.Value.ToString("N0")));
                Content = new ScrollView { Content = layout };
            }
            catch (Exception ex)
            {
                OnInitializingError(ex);
            }
        }

        /// <summary>
        /// The name label fills the row's width, which pushes the value label to the right end.
        /// </summary>
        private static View Line(string name, string value)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    App.Controls.PrimaryContentLabel(name).Set(label => label.HorizontalOptions = LayoutOptions.FillAndExpand),
                    App.Controls.SecondaryContentLabel(value)
                }
            };
        }
    }
}
