/*
 * One long test takes the cart from the menu through to a placed order, checking the cart page,
 * the review page after each choice, and the order the replacement server then holds. Two shorter
 * tests cover the address editor when offline and an empty cart. The review page recalculates its
 * order asynchronously after each change, so RecalculatedAfterAsync snapshots ViewModel.Order,
 * makes the change and waits for a new Order with IsBusy cleared. ShownAfterAsync does the same
 * for navigation. Cart() builds a new ShoppingCart for the signed-in customer's order cart on each
 * call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using OrderStatusType = ObbeTo.Shared.OrderStatusType;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// [F] The cart from the menu, checkout with a chosen address, payment method and ship method,
    /// and the order placed on the server.
    /// </summary>
    [Collection(AppFixture.Collection)]
    public class CheckoutTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public CheckoutTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// App.Identity must be set, so this is only called after sign-in.
        /// </summary>
        static ShoppingCart Cart() => new ShoppingCart(App.Identity.CustomerID, ShoppingCartItemType.Order);

        static async Task<Page> ShownAfterAsync(MasterView master, System.Action action)
        {
            // The current page is captured before the action, so any new page on top ends the
            // wait.
            var page = master.CurrentPage();
            action();
            await AppHarness.WaitUntilAsync(() => master.CurrentPage() != page);
            return master.CurrentPage();
        }

        static List<string> Texts(Page page) => page.Descendants<Label>().Select(l => l.Text).ToList();

        static void Tap(Page page, string title)
        {
            // The first row with a label equal to the title is taken, even if later rows match
            // too.
            var row = page.Descendants<ListItemLayout>().First(r => r.PrimaryContent.OfType<Label>().Any(l => l.Text == title));
            row.PrimaryGestures.OfType<TapGestureRecognizer>().Single().SendTapped(row);
        }

        /// <summary>
        /// Does what makes the review page calculate the order again, and waits until it has.
        /// </summary>
        static async Task RecalculatedAfterAsync(ReviewOrderView review, System.Action action)
        {
            var before = review.ViewModel.Order;
            action();
            // A new Order object alone isn't enough: IsBusy must also be false so the
            // recalculation has finished.
            await AppHarness.WaitUntilAsync(() => review.ViewModel.Order != before && !review.ViewModel.IsBusy);
        }

        [Fact]
        public void TheCartIsEditedThenCheckedOutIntoAPaidOrderOnTheServer() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var cart = Cart();
            cart.Add(new ShoppingCartItem { CustomerID = App.Identity.CustomerID, ItemID = 1, ItemCode = "SK100", Quantity = 1 });
            cart.Add(new ShoppingCartItem { CustomerID = App.Identity.CustomerID, ItemID = 4, ItemCode = "NU200", Quantity = 2 });
            // The two lines are saved to the app's database before the cart page opens, so the
            // page loads them.
            cart.SaveChanges();

            var cartView = Assert.IsType<CartView>(master.OpenMenu(Labels.YourCart));
            // The count is left as a "{0}" placeholder, then filled in per check; for example,
            // string.Format(summary, 3) gives the summary for three items.
            var summary = string.Format(Labels.CartSummaryFormat, "{0}", Labels.Items.ToLowerInvariant());
            await AppHarness.WaitUntilAsync(() => cartView.Descendants<ListPicker>().Count() == 2 && Texts(cartView).Contains("$143.85")); // 39.95 + 2 x 51.95
            // One SK100 plus two NU200 makes 3 items.
            Assert.Contains(string.Format(summary, 3), Texts(cartView));

            // SK100 to three, NU200 deleted.
            cartView.Descendants<ListPicker>().Single(p => ((CartItemViewModel)p.BindingContext).ItemID == 1).SelectedIndex = 2;
            // The NU200 row is found by its ClassId, which holds that cart item's ID.
            var greens = cartView.Descendants<RelativeLayout>().Single(r => r.ClassId == cartView.ViewModel.Items.Single(i => i.ItemID == 4).ID.ToString());
            greens.Descendants<Button>().Single(b => b.Text == Labels.Delete.ToUpperInvariant()).SendClicked();
            await AppHarness.WaitUntilAsync(() => cartView.ViewModel.Items.Count == 1);
            // The count is still 3, since SK100 was raised to three when NU200 was removed.
            Assert.Contains(string.Format(summary, 3), Texts(cartView));
            // 3 × 39.95 = 119.85.
            Assert.Contains("$119.85", Texts(cartView));
            // A newly read cart shows that the edits were saved, not just shown.
            var line = Assert.Single(Cart().Items);
            Assert.Equal(("SK100", 3m), (line.ItemCode, line.Quantity));

            var review = Assert.IsType<ReviewOrderView>(await ShownAfterAsync(master, () => cartView.Descendants<Button>().Single(b => b.Text == Labels.ProceedToCheckout.ToUpperInvariant()).SendClicked()));
            // The empty action waits only for the review page's first calculation.
            await RecalculatedAfterAsync(review, () => { });

            // The seeded San Diego address, then the saved bank account.
            var addresses = Assert.IsType<ChooseShippingAddressView>(await ShownAfterAsync(master, () => Tap(review, Labels.ShippingAddress)));
            Assert.Empty(addresses.ToolbarItems); // no cart while choosing
            // The buttons exist before their commands are bound, so the wait also requires a
            // command.
            await AppHarness.WaitUntilAsync(() => addresses.Descendants<Button>().Any(b => AddressType.Other.Equals(b.CommandParameter) && b.Command != null));
            // Choosing the Other address returns to the review page and recalculates the order.
            await RecalculatedAfterAsync(review, () => addresses.Descendants<Button>().Single(b => AddressType.Other.Equals(b.CommandParameter)).SendClicked());
            Assert.Same(review, master.CurrentPage());
            var payments = Assert.IsType<ChoosePaymentMethodView>(await ShownAfterAsync(master, () => Tap(review, Labels.PaymentMethod)));
            // The test waits until every payment method has a row whose tap command is bound.
            await AppHarness.WaitUntilAsync(() => payments.ViewModel.PaymentMethods.Count > 0 && payments.Descendants<ListItemLayout>().Count(r => r.PrimaryGestures.OfType<TapGestureRecognizer>().Single().Command != null) == payments.ViewModel.PaymentMethods.Count);
            // Exactly one bank account is expected among the saved payment methods.
            var bank = payments.ViewModel.PaymentMethods.OfType<BankAccount>().Single();
            await RecalculatedAfterAsync(review, () => Tap(payments, bank.ToString()));
            Assert.Same(review, master.CurrentPage());
            Assert.Contains("88 Harbor Blvd", Texts(review));
            Assert.Contains(bank.ToString(), Texts(review));

            // A new address without its first line is refused; back on the review, the former one stands.
            addresses = Assert.IsType<ChooseShippingAddressView>(await ShownAfterAsync(master, () => Tap(review, Labels.ShippingAddress)));
            await AppHarness.WaitUntilAsync(() => addresses.Descendants<Button>().Any(b => AddressType.New.Equals(b.CommandParameter) && b.Command != null));
            // Tapping the "New Address..." row shows the address editor inside the chooser.
            Tap(addresses, Labels.NewAddress + "...");
            var editor = addresses.Descendants<AddressEditor>().Single();
            (editor.City.Text, editor.Zip.Text) = ("Albany", "12207");
            var dialogs = PhoneStandIn.Dialogs.Count;
            addresses.Descendants<Button>().Single(b => AddressType.New.Equals(b.CommandParameter)).SendClicked();
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);
            // The refusal alert has the title "Incomplete Address", and the chooser stays open.
            Assert.Equal("Incomplete Address", PhoneStandIn.Dialogs.Last().Title);
            Assert.Same(addresses, master.CurrentPage());
            // Going back recalculates the order, after which the address chosen earlier still
            // stands.
            await RecalculatedAfterAsync(review, () => App.Navigation.PopAsync());
            Assert.Contains("88 Harbor Blvd", Texts(review));
            // The null check allows for labels with no text.
            Assert.DoesNotContain(Texts(review), t => t?.Contains("12207") == true);

            // 2nd Day Air, from the ship method picker.
            var picker = review.Descendants<Picker>().Single();
            // The ship method is chosen by its item text.
            await RecalculatedAfterAsync(review, () => picker.SelectedIndex = picker.Items.IndexOf("2nd Day Air"));
            Assert.Equal(2, review.ViewModel.ShoppingContext.ShipMethodID);
            var calculated = review.ViewModel.Order;
            // With these values: 119.85 + 14.95 + 3 × 1.25 = 138.55.
            Assert.Equal(119.85m + 14.95m + 3 * 1.25m, calculated.SubTotal + calculated.ShippingTotal);

            var complete = Assert.IsType<OrderCompleteView>(await ShownAfterAsync(master, () => review.Descendants<Button>().First(b => b.Text == Labels.PlaceOrder.ToUpperInvariant()).SendClicked()));
            var orderID = complete.ViewModel.OrderID;
            // The completion page is matched by its order label, formatted with the returned order
            // ID.
            await AppHarness.WaitUntilAsync(() => complete.Descendants<Label>().Any(l => l.Text == Labels.Order + " " + string.Format(Labels.OrderIDFormat, orderID)));

            // The placed order is read through a separate server sign-in, so it is checked against
            // the server's record.
            var order = await (await _app.Server.SignInAsync()).OrdersService.GetCustomerOrder(orderID);
            Assert.Equal(calculated.Total, order.Total);
            Assert.Equal(calculated.TaxTotal, order.TaxTotal);
            Assert.Equal(2, order.ShipMethodID);
            Assert.Equal("88 Harbor Blvd", order.Address1);
            Assert.Equal(OrderStatusType.Accepted, order.OrderStatus); // paid in full by the bank account
            Assert.Equal(("SK100", 3m), (order.Details.Single().ItemCode, order.Details.Single().Quantity));
            // Placing the order empties the cart.
            Assert.Empty(Cart().Items);
        });

        [Fact]
        public void TheAddressFormKeepsWorkingOfflineWhenItsCountriesOrANewCountrysRegionsCannotLoad() => MainThread.Run(async () =>
        {
            await _app.SignInToMasterAsync();
            var online = App.ExigoMobileApi;
            // The editor starts loading the countries and the regions when it is built.
            var editor = new AddressEditor(new Address(), null);
            await AppHarness.WaitUntilAsync(() => editor.Countries.Count > 0 && editor.Regions.Count > 0);
            // A country other than the member's is picked, so selecting it needs regions the
            // editor doesn't have yet.
            var other = editor.Countries.FindIndex(c => c.Value != App.Identity.Country);
            try
            {
                // The phone goes offline: the countries (invalidated) and the other country's regions can't load.
                App.ExigoMobileApi = new SyraRio.SolneniaMobileApi("offline", "http://127.0.0.1:1/");
                // Dropping the countries from the cache makes a new editor ask the unreachable
                // server.
                await App.Cache.InvalidateAsync("Countries");
                editor.CountryPicker.SelectedIndex = other;
                var offline = new AddressEditor(new Address(), null);
                // Nothing signals that the loads have failed, so the test gives them a fixed half
                // second.
                await Task.Delay(500);
                Assert.Empty(offline.Countries);
                // The first editor keeps the new country even though its regions couldn't load.
                Assert.Equal(editor.Countries[other].Value, editor.AddressBindingContext.Country);
            }
            finally
            {
                // The online client is put back so that later tests in the collection can reach
                // the server.
                App.ExigoMobileApi = online;
            }
        });

        [Fact]
        public void AnEmptyCartCannotProceedAndItsOrderIsRefused() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var cart = Cart();
            cart.Clear();
            // The cleared cart is saved so that the cart page loads it empty.
            cart.SaveChanges();
            // The server's order count is recorded so the last assert can show that no order was
            // added.
            var before = (await (await _app.Server.SignInAsync()).OrdersService.GetCustomerOrderSummaries()).Length;

            var cartView = Assert.IsType<CartView>(master.OpenMenu(Labels.YourCart));
            await AppHarness.WaitUntilAsync(() => cartView.Descendants<Button>().Any());
            var proceed = cartView.Descendants<Button>().Single();
            Assert.Equal(Labels.CartIsEmpty.ToUpperInvariant(), proceed.Text);
            // With an empty cart, the proceed button shows the empty-cart text and is disabled.
            Assert.False(proceed.IsEnabled);

            // The review page is pushed directly, since the disabled button can't open it.
            var review = new ReviewOrderView();
            await App.Navigation.PushAsync(review);
            // The test waits for the empty-cart label and for IsBusy to clear before placing the
            // order.
            await AppHarness.WaitUntilAsync(() => review.Descendants<Label>().Any(l => l.Text == $"- {Labels.CartIsEmpty} -") && !review.ViewModel.IsBusy);
            var dialogs = PhoneStandIn.Dialogs.Count;
            review.Descendants<Button>().First(b => b.Text == Labels.PlaceOrder.ToUpperInvariant()).SendClicked();
            await AppHarness.WaitUntilAsync(() => PhoneStandIn.Dialogs.Count > dialogs);

            Assert.Equal(Labels.Error, PhoneStandIn.Dialogs.Last().Title);
            Assert.Same(review, master.CurrentPage());
            // The refused order must leave the server's order count unchanged.
            Assert.Equal(before, (await (await _app.Server.SignInAsync()).OrdersService.GetCustomerOrderSummaries()).Length);
        });
    }
}
