/*
 * The tests check the My Autoship page opened from the menu against the replacement server. They
 * compare its values with what a separate server sign-in reads, follow the Edit button to its web
 * page and back, choose a shipping address for the autoship session, check the empty state for a
 * member without an autoship, and cover an unreachable server. OpenAutoshipAsync signs in and
 * waits until the page has finished loading before any test reads it. Buttons are found by their
 * upper-cased text, which is how the page shows them.
 */
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core;
using Mobile.Core.Models;
using Mobile.Core.Repositories;
using Mobile.Core.Resources;
using Mobile.Core.Utilities;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    [Collection(AppFixture.Collection)]
    public class AutoshipTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public AutoshipTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheAutoshipShowsItsItemsNextRunAndTotalAndEditOpensItsWebPageThenReloads() => MainThread.Run(async () =>
        {
            var (master, page) = await OpenAutoshipAsync();
            var api = await _app.Server.SignInAsync();
            // The test's own sign-in reads the same autoship that the page shows, here the first
            // summary.
            var first = (await api.AutoOrderService.GetAutoOrderSummaries(0)).First();
            var autoship = await api.AutoOrderService.GetCustomerAutoOrder(first.AutoOrderID);
            Assert.NotEmpty(autoship.Details);

            // Both sides format the date with the short date pattern "d" in the current culture,
            // so they match only if the page uses the same pattern.
            Assert.Equal(autoship.NextRunDate.Value.ToString("d"), Value(page, Labels.NextRunDate));
            // The expected total uses the currency format provider for the autoship's own currency
            // code.
            Assert.Equal(autoship.Total.ToString("C", FormattingUtil.GetCurrencyFormatProvider(autoship.CurrencyCode)), Value(page, Labels.Total));
            // Each detail line's row shows its quantity with no decimals, inside the item quantity
            // format.
            Assert.All(autoship.Details, line => Assert.Equal(string.Format(Labels.ItemQuantityFormat, line.Quantity.ToString("N0")), Value(page, line.ItemDescription)));

            // The current AutoOrder object is kept so that a reload can be detected as a new
            // object replacing it.
            var shown = page.ViewModel.AutoOrder;
            Button(page, Labels.Edit).SendClicked();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ExternalWebView);
            var url = ((UrlWebViewSource)master.CurrentPage().Descendants<WebView>().First().Source).Url;
            // The web page's address must end with the autoship's ID.
            Assert.EndsWith("/" + autoship.AutoOrderID, url);

            // Back from the web page, the autoship is read again.
            await App.Navigation.PopAsync();
            // The page counts as reloaded only when AutoOrder is a new object and IsBusy has
            // cleared.
            await AppHarness.WaitUntilAsync(() => page.ViewModel.AutoOrder != shown && !page.ViewModel.IsBusy);
            Assert.Equal(autoship.AutoOrderID, page.ViewModel.AutoOrder.AutoOrderID);
        });

        [Fact]
        public void ChoosingAnotherSavedAddressLeavesItOnTheAutoshipSessionOnly() => MainThread.Run(async () =>
        {
            var (master, page) = await OpenAutoshipAsync();
            Button(page, Labels.ShippingAddress).SendClicked();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ChooseAutoOrderShippingAddressView p && p.Descendants<Button>().Any());
            var chooser = (ChooseAutoOrderShippingAddressView)master.CurrentPage();
            // The chosen address must have a different first line from the one already on the
            // session, so a change is visible.
            var other = chooser.ViewModel.Addresses.First(a => a.Address1 != chooser.ViewModel.ShoppingContext.ShippingAddress.Address1);

            // The selected type is set first, and then the button with that type as its parameter
            // is clicked.
            chooser.ViewModel.SelectedAddressType = other.Type;
            chooser.Descendants<Button>().Single(b => b.Text == Labels.ShipToThisAddress.ToUpperInvariant() && Equals(b.CommandParameter, other.Type)).SendClicked();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() == page);

            // A fresh repository reads the stored sessions, not the page's copies.
            var sessions = new ShoppingCartSessionRepository();
            Assert.Equal((other.Address1, other.City), (sessions.GetCurrentSession<AutoOrderSession>().ShippingAddress.Address1, sessions.GetCurrentSession<AutoOrderSession>().ShippingAddress.City));
            // The order session keeps its own address, so only the autoship session changed.
            Assert.NotEqual(other.Address1, sessions.GetCurrentSession<OrderSession>().ShippingAddress.Address1);
        });

        [Fact]
        public void AMemberWithoutAnAutoshipSeesTheEmptyState() => MainThread.Run(async () =>
        {
            var (_, page) = await OpenAutoshipAsync("100002", "demo-priya");

            Assert.False(page.ViewModel.HasAutoOrder);
            var empty = page.Descendants<EmptyListLayout>().Single();
            Assert.True(empty.IsVisible);
            Assert.Contains(empty.Descendants<Label>(), l => l.Text == Labels.NoAutoshipFound);
            // The Edit button's parent holds the autoship actions and is hidden when there is no
            // autoship.
            Assert.False(Button(page, Labels.Edit).ParentView.IsVisible);
        });

        [Fact]
        public void AnAutoshipThatCannotBeReadOfflineAlertsAndLeavesTheBusyState() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            // The API client is replaced after sign-in, so only the autoship load fails.
            App.ExigoMobileApi = new SyraRio.SolneniaMobileApi("offline", "http://127.0.0.1:9/"); // nothing answers there
            var dialogs = PhoneStandIn.Dialogs.Count;
            var page = Assert.IsType<MyAutoshipView>(master.OpenMenu(Labels.MyAutoship));

            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // After the alert, the page must not stay busy.
            Assert.False(page.ViewModel.IsBusy);
        });

        async Task<(MasterView, MyAutoshipView)> OpenAutoshipAsync(string login = ApiServerFixture.MemberLogin, string password = ApiServerFixture.MemberPassword)
        {
            var master = await _app.SignInToMasterAsync(login, password);
            var page = Assert.IsType<MyAutoshipView>(master.OpenMenu(Labels.MyAutoship));
            // The page counts as loaded once the empty layout exists and IsBusy is false, whether
            // or not an autoship was found.
            await AppHarness.WaitUntilAsync(() => page.Descendants<EmptyListLayout>().Any() && !page.ViewModel.IsBusy);
            return (master, page);
        }

        static Button Button(Page page, string text) => page.Descendants<Button>().Single(b => b.Text == text.ToUpperInvariant());

        /// <summary>
        /// Each DefinitionListLayout row pairs a label with a value. Single throws if the label
        /// appears in no row or in more than one.
        /// </summary>
        static string Value(Page page, string label) =>
            page.Descendants<DefinitionListLayout>().Single(r => r.Label.Text == label).Value.Text;
    }
}
