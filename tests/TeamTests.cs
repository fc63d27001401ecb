using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using ObbeTo.Shared;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// [J] The team: the business-activity wall, a member's card and the rank progress list.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class TeamTests : IClassFixture<AppFixture>
    {
        private readonly AppFixture _fixture;

        public TeamTests(AppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// The rows the wall currently binds; the cast assumes the wall's view model gives its
        /// ListView a List of wall items.
        /// </summary>
        private static List<CustomerWallItem> Shown(ListView list) => (List<CustomerWallItem>)list.ItemsSource;

        private async Task<(MasterView master, ListView list)> OpenWallAsync()
        {
            var master = await _fixture.SignInToMasterAsync();
            var wall = (CustomerWallListView)master.OpenMenu(Labels.BusinessActivities);
            // The wall sets its RelativeLayout only once the first page has loaded; before that
            // Descendants finds no ListView and Single would throw.
            await AppHarness.WaitUntilAsync(() => wall.Content is RelativeLayout);
            return (master, wall.Descendants<ListView>().Single());
        }

        [Fact]
        public void WallShowsTheFirstPageAndScrollingToItsEndLoadsTheNext() => MainThread.Run(async () =>
        {
            var api = await _fixture.Server.SignInAsync();
            var seeded = (await api.CustomerService.GetCustomerWallItems()).CustomerWallItems.Select(i => i.CustomerWallItemID).ToList();
            var (_, list) = await OpenWallAsync();

            // More than 25 seeded items ensures a second page exists, and the first page shows
            // exactly the first 25 in server order.
            Assert.True(seeded.Count > 25);
            Assert.Equal(seeded.Take(25), Shown(list).Select(i => i.CustomerWallItemID));

            // The list's last row comes into view, as scrolling to its end does.
            ((ITemplatedItemsView<Cell>)list).TemplatedItems[24].SendAppearing();
            // Index 24 is the 25th row, the first page's last; the wait ends once the next page is
            // appended, after which the whole seeded list must be shown in order.
            await AppHarness.WaitUntilAsync(() => Shown(list).Count > 25);
            Assert.Equal(seeded, Shown(list).Select(i => i.CustomerWallItemID));
        });

        [Fact]
        public void TappingAnEnrollmentOpensTheMembersCardWhoseCallActionDialsTheirPhone() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenWallAsync();
            // For an enrollment entry, Field2 holds the enrolled member's ID as text; int.Parse
            // throws if it is not a number.
            var entry = Shown(list).First(i => i.Field1 == "enroll");
            var customerID = int.Parse(entry.Field2);
            var api = await _fixture.Server.SignInAsync();
            var seeded = (await api.CustomerService.GetCustomers(customerID)).Customers.Single();

            list.NotifyRowTapped(Shown(list).IndexOf(entry), null);
            // The card is pushed at once but gets its ScrollView only after the customer loads, so
            // both conditions are needed before reading it.
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is CustomerView card && card.Content is ScrollView);
            var view = (CustomerView)master.CurrentPage();
            Assert.Equal(customerID, view.ViewModel.CustomerID);
            Assert.StartsWith(seeded.FirstName + " " + seeded.LastName, view.Title);

            // The phone row is the layout bound to the phone string itself; Single fails if the
            // number is missing or shown twice.
            var phoneRow = view.Descendants<ListItemLayout>().Single(row => Equals(row.BindingContext, seeded.Phone));
            // The count is taken before the tap, so the wait notices only the action this tap
            // causes.
            var calls = PhoneStandIn.Actions.Count;
            phoneRow.PrimaryGestures.OfType<TapGestureRecognizer>().Single().SendTapped(phoneRow);
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Actions.Count > calls);
            Assert.Equal(new PhoneAction("call", seeded.Phone), PhoneStandIn.Actions.Last());

            // The card's rank row opens that member's rank progress.
            var rankRow = view.Descendants<ListItemLayout>().Single(row => row.Descendants<Label>().Any(l => l.Text == Labels.RanksProgress));
            rankRow.PrimaryGestures.OfType<TapGestureRecognizer>().Single().SendTapped(rankRow);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is RankListView ranks && ranks.Content is ListView);
            Assert.StartsWith(seeded.FirstName, master.CurrentPage().Title);
        });

        [Fact]
        public void AMembersCardForAnIdTheServerDoesNotKnowShowsNoCustomerFound() => MainThread.Run(async () =>
        {
            await _fixture.SignInToMasterAsync();
            // The seeded store has no customer 999999, so the card takes its not-found branch.
            var view = new CustomerView(999999);
            await Mobile.App.Navigation.PushAsync(view);
            await AppHarness.WaitUntilAsync(() => view.Content is ScrollView);

            Assert.Contains(view.Descendants<Label>(), l => l.Text == Labels.Error_NoCustomerFound);
        });

        [Fact]
        public void MenuRankProgressShowsTheMembersProgressForEachRank() => MainThread.Run(async () =>
        {
            var master = await _fixture.SignInToMasterAsync();
            var ranks = (RankListView)master.OpenMenu(Labels.RanksProgress);
            await AppHarness.WaitUntilAsync(() => ranks.Content is ListView);

            var api = await _fixture.Server.SignInAsync();
            var period = await api.PeriodService.GetCurrentPeriod(RankQualificationDetail.PeriodTypes.Weekly);
            // The weekly progress for the signed-in member for the current period is what the menu
            // page is expected to list, one cell per rank.
            var seeded = await api.RanksService.GetCustomerRanksProgress(Mobile.App.Identity.CustomerID, RankQualificationDetail.PeriodTypes.Weekly, period.PeriodID);

            var cells = ((ITemplatedItemsView<Cell>)ranks.Content).TemplatedItems.Cast<ViewCell>().ToList();
            Assert.Equal(seeded.Length, cells.Count);
            // A partial score makes the percent format matter: "{0:0}%" rounds, so a score of 42.6
            // shows as "43%".
            Assert.Contains(seeded, r => r.Score > 0 && r.Score < 100);
            for (var i = 0; i < seeded.Length; i++)
            {
                var texts = cells[i].View.Descendants<Label>().Select(l => l.Text).ToList();
                Assert.Contains(seeded[i].RankDescription, texts);
                Assert.Contains(string.Format("{0:0}%", seeded[i].Score), texts);
            }
        });

        [Fact]
        public void AWallPageThatCannotBeFetchedShowsTheAlertAndLeavesTheWallNotBusy() => MainThread.Run(async () =>
        {
            var (master, list) = await OpenWallAsync();
            var wall = (CustomerWallListView)master.CurrentPage();
            var dialogs = PhoneStandIn.Dialogs.Count;

            var signedIn = Mobile.App.ExigoMobileApi;
            // Binding port 0 gets a free port; once the listener stops, nothing listens at that
            // address, so the next wall page request fails.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var unreachable = $"http://{closed.LocalEndpoint}/";
            closed.Stop();
            Mobile.App.ExigoMobileApi = new SyraRio.SolneniaMobileApi("", unreachable);
            ((ITemplatedItemsView<Cell>)list).TemplatedItems[24].SendAppearing();
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // The signed-in client goes back after the alert so later steps and tests talk to the
            // real server again.
            Mobile.App.ExigoMobileApi = signedIn;

            // The failed fetch must clear the pagination flag, or the wall would never try to load
            // another page.
            Assert.False(wall.ViewModel.IsPaginationBusy);
        });

        [Fact]
        public async Task ACardTellsWhetherTheMemberEnrolledTheCustomerOnceItIsLoadedAndNotBefore()
        {
            // No page is built here, so the test signs in through DataService and needs no
            // MainThread.
            await _fixture.SignInAsync();
            var card = new Mobile.Core.ViewModels.CustomerViewModel { CustomerID = 100020 }; // Tom Baker, whom she enrolled

            // Until GetCustomerAsync has loaded the customer there is no enroller to compare, so
            // the card reports false.
            Assert.False(card.IsPersonallyEnrolled);
            await card.GetCustomerAsync();
            Assert.Equal(Mobile.App.Identity.CustomerID, card.Customer.EnrollerID);
            Assert.True(card.IsPersonallyEnrolled);
        }
    }
}
