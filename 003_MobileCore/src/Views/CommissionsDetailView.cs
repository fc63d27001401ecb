/*
 * Builds a scrolling page for one commission entirely from bindings to its view model: two total
 * rows, a paid-rank row, two busy indicators and a templated list of bonuses. The constructor
 * hands the commission to the view model and lays out the page at once. The data arrives later,
 * when OnInitializing asks the view model to load the details, and each row fills in as the bound
 * properties change.
 */
using Mobile.Core.Converters;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// One commission: its total, the rank paid in its period and its bonuses.
    /// </summary>
    public class CommissionsDetailView : AuthenticatedContentPage<CommissionsDetailViewModel>
    {
        public CommissionsDetailView(ICommission commission)
        {
            // The commission is given to the view model before anything loads, so
            // GetCommissionsDetailsAsync in OnInitializing has it to work from.
            ViewModel.Commission = commission;
            // A commission with no Period gets the generic Commissions title instead of a period
            // description.
            Title = commission.Period == null ? Labels.Commissions : commission.Period.PeriodDescription;
            Padding = App.Layouts.ModalPadding;

            // Both total rows sit in the same place; each is visible only while its own flag is
            // true, so one layout serves both real-time and historical commissions.
            var realTime = DefinitionListLayout.Row(Labels.Total, new Binding("RealTimeCommission.Total", converter: new CurrencySignConverter()));
            realTime.SetBinding(IsVisibleProperty, "IsRealTimeCommission");

            var historical = DefinitionListLayout.Row(Labels.Total, new Binding("HistoricalCommission.Total", converter: new CurrencySignConverter()));
            historical.SetBinding(IsVisibleProperty, "IsHistoricalCommission");

            var paidRank = DefinitionListLayout.Row(Labels.PaidRank, new Binding("PaidRank.RankDescription"));
            var paidRankBusy = new ActivityIndicator();
            // The indicator spins and takes space only while IsPaidRankBusy is true, so it
            // disappears once the rank is known.
            paidRankBusy.SetBinding(ActivityIndicator.IsRunningProperty, "IsPaidRankBusy");
            paidRankBusy.SetBinding(IsVisibleProperty, "IsPaidRankBusy");

            var bonusesBusy = new ActivityIndicator();
            bonusesBusy.SetBinding(ActivityIndicator.IsRunningProperty, "IsHistoricalCommissionBonusesBusy");
            bonusesBusy.SetBinding(IsVisibleProperty, "IsHistoricalCommissionBonusesBusy");

            var bonuses = new StackLayout();
            // Each item of Bonuses becomes a label and value row, with Amount passed through the
            // currency converter.
            BindableLayout.SetItemTemplate(bonuses, new DataTemplate(() =>
            {
                var row = new DefinitionListLayout();
                row.Label.SetBinding(Label.TextProperty, "BonusDescription");
                row.Value.SetBinding(Label.TextProperty, new Binding("Amount", converter: new CurrencySignConverter()));
                return row;
            }));
            bonuses.SetBinding(BindableLayout.ItemsSourceProperty, "Bonuses");

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = { realTime, historical, paidRank, paidRankBusy, bonusesBusy, bonuses }
                }
            };
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            // The base setup runs first, and the details load afterwards into the rows built in
            // the constructor.
            await ViewModel.GetCommissionsDetailsAsync();
        }
    }
}
