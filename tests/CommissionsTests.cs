/*
 * xUnit tests that drive the commissions screens through the signed-in app and compare what they
 * show with what a second API client, signed in through the test server, reads from the same
 * server. Each test opens the list through OpenListAsync. It taps rows with TapAsync and reads
 * detail pages through Rows, Value and Bonuses, which collect the page's visible definition rows.
 * Money formats expected amounts the same way for each currency, so shown and expected values
 * compare as plain strings. Each test body runs inside MainThread.Run.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Utilities;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// Being in AppFixture's collection means xUnit does not run these tests in parallel with other
    /// classes in that collection, which share the same app and server.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class CommissionsTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public CommissionsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheListShowsTheRealTimeCommissionsAndTheFirstHistoricalPageAndLoadingMoreAddsTheNextPage() => MainThread.Run(async () =>
        {
            // The expected data below comes from a separate client returned by the server's
            // SignInAsync, not from the app's own client.
            var (_, list) = await OpenListAsync();
            var api = await _app.Server.SignInAsync();
            var realTime = (await api.CommissionsService.GetRealTimeComissions()).Commissions;
            // History pages are numbered from 0: page 0 must be all the history the list shows
            // before scrolling, and page 1 is what the first load-more must add.
            var firstPage = await api.CommissionsService.GetCustomerHistoricalCommissions(0);
            var nextPage = await api.CommissionsService.GetCustomerHistoricalCommissions(1);
            // Without real-time rows or a second page, the order and load-more checks below would
            // pass without testing anything.
            Assert.NotEmpty(realTime);
            Assert.NotEmpty(nextPage);

            var shown = list.ItemsSource.Cast<ICommission>().ToList();
            // Real-time rows are matched in order on period type, period id and total. Historical
            // rows are matched on run IDs, so the list must hold exactly page 0 of the history.
            Assert.Equal(realTime.Select(c => (c.PeriodType, c.PeriodId, c.CommissionTotal)),
                shown.OfType<RealTimeCommission>().Select(c => (c.Period.PeriodTypeID, c.Period.PeriodID, c.Total)));
            Assert.Equal(firstPage.Select(c => c.CommissionRunID), shown.OfType<HistoricalCommission>().Select(c => c.CommissionRunID));
            // Real-time commissions must lead the list: with 2 real-time commissions, rows 0 and 1
            // must both be RealTimeCommission.
            Assert.All(shown.Take(realTime.Length), c => Assert.IsType<RealTimeCommission>(c));
            // Row 0 renders as a TextCell with the period description as Text and the
            // currency-formatted total as Detail.
            var row = (TextCell)list.TemplatedItems[0];
            Assert.Equal((realTime[0].PeriodDescription, Money(realTime[0].CommissionTotal, realTime[0].CurrencyCode)), (row.Text, row.Detail));

            // The last row coming into view loads the next page, as the phone's list reports it.
            list.SendCellAppearing(list.TemplatedItems[shown.Count - 1]);
            // The row count must reach the rows shown plus the next page's length, e.g. 3
            // real-time + 10 + 10 = 23.
            await AppHarness.WaitUntilAsync(() => list.ItemsSource.Cast<ICommission>().Count() == shown.Count + nextPage.Length);

            // The history must read page 0 then page 1 in order, with nothing repeated or missing
            // at the join.
            Assert.Equal(firstPage.Concat(nextPage).Select(c => c.CommissionRunID),
                list.ItemsSource.OfType<HistoricalCommission>().Select(c => c.CommissionRunID));
        });

        [Fact]
        public void AHistoricalCommissionShowsItsBonusesAndThePaidRankOfItsPeriod() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenListAsync();
            var api = await _app.Server.SignInAsync();
            var items = list.ItemsSource.Cast<ICommission>().ToList();
            // Two commissions of periods with different paid ranks, so each page must read its own period.
            var first = items.OfType<HistoricalCommission>().First();
            HistoricalCommission other = null;
            foreach (var c in items.OfType<HistoricalCommission>())
                if (other == null && await PaidRankAsync(api, c) != await PaidRankAsync(api, first))
                    other = c;
            // If every listed commission shares one paid rank, the two detail pages cannot be told
            // apart and the test fails here.
            Assert.NotNull(other);

            foreach (var commission in new[] { first, other })
            {
                var detail = await TapAsync(master, list, items.IndexOf(commission));
                var bonuses = await api.CommissionsService.GetCustomerHistoricalCommissionBonuses(commission.CommissionRunID);
                var paidRank = await PaidRankAsync(api, commission);
                Assert.NotEmpty(bonuses);

                // The wait includes the paid-rank label, not only IsBusy, so the page cannot pass
                // while it still shows an earlier rank; for the second commission that rank must
                // differ from the first's.
                await AppHarness.WaitUntilAsync(() => !detail.ViewModel.IsBusy && Value(detail, Labels.PaidRank) == paidRank);
                Assert.False(detail.ViewModel.IsDataError);
                // Bonuses are compared in page order as (description, amount) pairs, with amounts
                // formatted in the commission's currency.
                Assert.Equal(bonuses.Select(b => (b.BonusDescription, Money(b.Amount, commission.CurrencyCode))),
                    Bonuses(detail));
                Assert.Equal(Money(commission.Total, commission.CurrencyCode), Value(detail, Labels.Total));
                Assert.Equal(commission.Period.PeriodDescription, detail.Title);

                // Popping the detail page means the next tap starts again from the list.
                await App.Navigation.PopAsync();
            }
        });

        [Fact]
        public void ARealTimeCommissionShowsItsTotalAndBonuses() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenListAsync();
            var api = await _app.Server.SignInAsync();
            var expected = (await api.CommissionsService.GetRealTimeComissions()).Commissions.First();

            var detail = await TapAsync(master, list, 0);
            // The detail view model has three busy flags; all of them must be clear before its
            // rows are read.
            await AppHarness.WaitUntilAsync(() => !detail.ViewModel.IsBusy && !detail.ViewModel.IsPaidRankBusy && !detail.ViewModel.IsHistoricalCommissionBonusesBusy);

            Assert.True(detail.ViewModel.IsRealTimeCommission);
            Assert.Equal(Money(expected.CommissionTotal, expected.CurrencyCode), Value(detail, Labels.Total));
            // Real-time bonuses come inside the real-time reply itself, whereas historical bonuses
            // need their own request by run ID.
            Assert.Equal(expected.Bonuses.Select(b => (b.Description, Money(b.Amount, expected.CurrencyCode))),
                Bonuses(detail));
        });

        [Fact]
        public void LoadingMoreWhileTheServerIsUnreachableLoadsThatSamePageOnTheNextTry() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenListAsync();
            // The view model comes from the page now on top of the master, the list page opened
            // above.
            var model = ((CommissionsListView)master.CurrentPage()).ViewModel;
            var nextPage = await (await _app.Server.SignInAsync()).CommissionsService.GetCustomerHistoricalCommissions(1);
            var shown = list.ItemsSource.Cast<ICommission>().Count();

            // The signed-in client is kept so it can be put back after the failed load.
            var signedIn = App.ExigoMobileApi;
            // Port 0 lets the OS pick a free loopback port; stopping the listener leaves an
            // address where nothing accepts connections.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var unreachable = $"http://{closed.LocalEndpoint}/";
            closed.Stop();
            // With the app's client aimed at that address, the next load-more request fails and
            // the view model sets IsDataError.
            App.ExigoMobileApi = new SyraRio.SolneniaMobileApi("", unreachable);
            list.SendCellAppearing(list.TemplatedItems[shown - 1]);
            await AppHarness.WaitUntilAsync(() => model.IsDataError);

            App.ExigoMobileApi = signedIn;
            // The same last row appears again. The retry must request page 1 once more rather than
            // skip to page 2, so the appended rows equal nextPage.
            list.SendCellAppearing(list.TemplatedItems[shown - 1]);
            await AppHarness.WaitUntilAsync(() => list.ItemsSource.Cast<ICommission>().Count() > shown);
            Assert.Equal(nextPage.Select(c => c.CommissionRunID),
                list.ItemsSource.Cast<ICommission>().Skip(shown).Cast<HistoricalCommission>().Select(c => c.CommissionRunID));
        });

        async Task<(MasterView, LazyListView)> OpenListAsync()
        {
            var master = await _app.SignInToMasterAsync();
            // OpenMenu must return the list page itself. Its Content is awaited until it becomes
            // the LazyListView that the tests drive.
            var page = Assert.IsType<CommissionsListView>(master.OpenMenu(Labels.Commissions));
            await AppHarness.WaitUntilAsync(() => page.Content is LazyListView);
            return (master, (LazyListView)page.Content);
        }

        /// <summary>Taps the row as the phone's list reports a tap, and gives the detail page it opens.</summary>
        static async Task<CommissionsDetailView> TapAsync(MasterView master, ListView list, int index)
        {
            list.NotifyRowTapped(index, list.TemplatedItems[index]);
            // The wait is for a CommissionsDetailView on top; its view model may still be loading
            // when the page is returned.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is CommissionsDetailView);
            return (CommissionsDetailView)master.CurrentPage();
        }

        /// <summary>The highest rank the member fully met in the commission's period, as the server scores it.</summary>
        static async Task<string> PaidRankAsync(SyraRio.SolneniaMobileApi api, HistoricalCommission c)
        {
            var progress = await api.RanksService.GetCustomerRanksProgress(c.CustomerID, c.Period.PeriodTypeID, c.Period.PeriodID);
            // Ranks scoring at least 100 count as met, and the one with the highest PaidRankId
            // wins. For example, scores 100, 100 and 64 for ranks 1, 2 and 3 give rank 2's
            // description. Last throws if no rank reached 100.
            return progress.Where(p => p.Score >= 100).OrderBy(p => p.PaidRankId).Last().RankDescription;
        }

        /// <summary>
        /// Only visible rows count, so rows a page hides for its kind of commission are left out.
        /// </summary>
        static DefinitionListLayout[] Rows(Page page) => page.Descendants<DefinitionListLayout>().Where(r => r.IsVisible).ToArray();

        /// <summary>
        /// Single throws if the label is missing or appears more than once among the visible rows.
        /// </summary>
        static string Value(Page page, string label) => Rows(page).Single(r => r.Label.Text == label).Value.Text;

        /// <summary>
        /// Every visible row other than Total and Paid Rank is taken as a bonus, in page order.
        /// </summary>
        static (string, string)[] Bonuses(Page page) =>
            Rows(page).Where(r => r.Label.Text != Labels.Total && r.Label.Text != Labels.PaidRank).Select(r => (r.Label.Text, r.Value.Text)).ToArray();

        /// <summary>
        /// The "C" format with the code's provider gives that currency's symbol, grouping and
        /// decimals, so expected strings match the page text.
        /// </summary>
        static string Money(decimal amount, string currencyCode) => amount.ToString("C", FormattingUtil.GetCurrencyFormatProvider(currencyCode));
    }
}
