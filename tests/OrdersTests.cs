/*
 * UI tests for the order history, driven on the main thread against the fixture server.
 * OpenOrdersAsync signs in, opens Orders from the menu and waits for the lazy list. The tests then
 * compare the rows, the detail screen and the tracking screen with what OrdersService returns. The
 * helpers read order IDs from the list, read a value from a labelled definition row, and format
 * money the same way the app does, so expected strings match what the screens show.
 */
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Utilities;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using ObbeTo.Shared;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    [Collection(AppFixture.Collection)]
    public class OrdersTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public OrdersTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TheHistoryShowsTheFirstPageLoadingMoreAddsTheNextAndRefreshStartsOver() => MainThread.Run(async () =>
        {
            // The order summaries are fetched after the screen has loaded, using a separate API
            // session.
            var (_, page, list) = await OpenOrdersAsync();
            var api = await _app.Server.SignInAsync();
            var firstPage = await api.OrdersService.GetCustomerOrderSummaries(0);
            var nextPage = await api.OrdersService.GetCustomerOrderSummaries(1);
            Assert.NotEmpty(nextPage);

            Assert.Equal(firstPage.Select(o => o.OrderID), Shown(list));
            var row = ((ViewCell)list.TemplatedItems[0]).View.Descendants<Label>().Select(l => l.Text).ToList();
            // Each row's label text is the order label, a space, and then the ID formatted with
            // OrderIDFormat.
            Assert.Contains(Labels.Order + " " + string.Format(Labels.OrderIDFormat, firstPage[0].OrderID), row);
            Assert.Contains(Money(firstPage[0].Total, firstPage[0].CurrencyCode), row);

            // The last row coming into view loads the next page, as the phone's list reports it.
            list.SendCellAppearing(list.TemplatedItems[firstPage.Length - 1]);
            await AppHarness.WaitUntilAsync(() => Shown(list).Length == firstPage.Length + nextPage.Length);
            Assert.Equal(firstPage.Concat(nextPage).Select(o => o.OrderID), Shown(list));

            list.RefreshCommand.Execute(null);
            // Refresh must drop the extra pages and show only the first page again. The wait on
            // IsBusy keeps the test from reading the list while the reload is still running.
            await AppHarness.WaitUntilAsync(() => !page.ViewModel.IsBusy && Shown(list).Length == firstPage.Length);
            Assert.Equal(firstPage.Select(o => o.OrderID), Shown(list));
        });

        [Fact]
        public void AShippedOrderShowsItsLinesTotalsAndShipToAndItsTrackingNumber() => MainThread.Run(async () =>
        {
            var (master, _, list) = await OpenOrdersAsync();
            var api = await _app.Server.SignInAsync();
            var shown = list.ItemsSource.Cast<OrderSummary>().ToList();
            // The test uses the first Shipped order on the list and first checks on the server
            // that it has lines and a tracking number.
            var summary = shown.First(o => o.OrderStatus == OrderStatusType.Shipped);
            var order = await api.OrdersService.GetCustomerOrder(summary.OrderID);
            Assert.NotEmpty(order.Details);
            Assert.NotNull(order.TrackingNumber);

            // The row index and its templated cell are passed together, the same pairing the list
            // uses when a row is tapped.
            list.NotifyRowTapped(shown.IndexOf(summary), list.TemplatedItems[shown.IndexOf(summary)]);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is OrderDetailView detailPage && detailPage.Descendants<Button>().Any());
            var detail = master.CurrentPage();

            Assert.Equal(Money(order.Total, order.CurrencyCode), Value(detail, Labels.Total));
            Assert.Equal(Money(order.TaxTotal, order.CurrencyCode), Value(detail, Labels.TaxTotal));
            Assert.Equal(OrderStatusType.Shipped.ToString(), Value(detail, Labels.OrderStatus));
            // Each line's value only has to end with its price total, because text may come before
            // the amount on the same line.
            Assert.All(order.Details, line => Assert.EndsWith(Money(line.PriceTotal, order.CurrencyCode), Value(detail, line.ItemDescription)));
            Assert.Contains(detail.Descendants<Label>(), l => l.Text == order.Address1 + " " + order.Address2);

            // The button text is compared in upper case, which is how the detail screen shows it.
            detail.Descendants<Button>().Single(b => b.Text == Labels.TrackOrder.ToUpperInvariant()).SendClicked();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is TrackOrderView trackPage && trackPage.Descendants<DefinitionListLayout>().Any());
            var track = master.CurrentPage();

            Assert.Equal(order.TrackingNumber, Value(track, Labels.TrackingNumber));
            Assert.Equal(order.ShipMethod.ShipCarrier.ShipCarrierDescription, Value(track, Labels.Carrier));
            Assert.Equal(OrderStatusType.Shipped.ToString(), Value(track, Labels.OrderStatus));
        });

        [Fact]
        public void AMemberWithNoOrdersSeesNoOrdersFoundAndAddStartsInTheShop() => MainThread.Run(async () =>
        {
            // Member 100002 has no orders, so the list stays hidden and the empty-list layout is
            // shown in its place.
            var (master, page, list) = await OpenOrdersAsync("100002", "demo-priya");

            Assert.False(list.IsVisible);
            var empty = page.Descendants<EmptyListLayout>().Single();
            Assert.True(empty.IsVisible);
            Assert.Contains(empty.Descendants<Label>(), l => l.Text == Labels.NoOrdersFound);

            // Add on an empty history leads to the item category list.
            page.ToolbarItems.Single(t => t.Text == Labels.Add).Command.Execute(null);
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() is ItemCategoryListView);
        });

        /// <summary>
        /// Waiting for the LazyListView shows the page has built its list, and it is then returned
        /// together with the master and the page.
        /// </summary>
        async Task<(MasterView, OrderListView, LazyListView)> OpenOrdersAsync(string login = ApiServerFixture.MemberLogin, string password = ApiServerFixture.MemberPassword)
        {
            var master = await _app.SignInToMasterAsync(login, password);
            var page = Assert.IsType<OrderListView>(master.OpenMenu(Labels.Orders));
            await AppHarness.WaitUntilAsync(() => page.Descendants<LazyListView>().Any());
            return (master, page, page.Descendants<LazyListView>().Single());
        }

        static int[] Shown(ListView list) => list.ItemsSource.Cast<OrderSummary>().Select(o => o.OrderID).ToArray();

        /// <summary>
        /// Single makes the test fail if a label appears on more than one definition row, as well
        /// as when it is missing.
        /// </summary>
        static string Value(Page page, string label) =>
            page.Descendants<DefinitionListLayout>().Single(r => r.Label.Text == label).Value.Text;

        /// <summary>
        /// Uses the same currency format provider as the app, so the expected text matches the
        /// screens for any currency code.
        /// </summary>
        static string Money(decimal amount, string currencyCode) => amount.ToString("C", FormattingUtil.GetCurrencyFormatProvider(currencyCode));
    }
}
