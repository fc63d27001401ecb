/*
 * Prices the cart and places the order. CalculateOrderAsync reads the session's configuration,
 * fills in the default ship method when none is set, builds the cart item rows and the calculated
 * order, then raises ItemsUpdated and, when ship methods came back, ShipMethodsUpdated. Checkout
 * runs PlaceOrderAsync, which creates the order from the session's address and ship method and
 * pays it through PayAsync by the session's payment type. Only after both succeed does it clear
 * the cart and replace the shared session. Both paths set IsBusy while they run and turn
 * exceptions into data errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Mobile.Core.Repositories;
using Mobile.Core.Resources;
using Mobile.Core.Services;
using Mobile.Core.Views;
using ObbeTo.RequestModels;
using Xamarin.Forms;
using ApiResult = ObbeTo.ResponseModels.ApiResult;
using ResultStatus = ObbeTo.ResponseModels.ResultStatus;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// Checkout: the cart priced for the session's ship-to address and ship method, and the placing
    /// of the order, paid with the session's payment method.
    /// </summary>
    public class ReviewOrderViewModel : ShoppingViewModel<OrderSession>
    {
        /// <summary>
        /// The priced order from the data service; it stays null until CalculateOrderAsync
        /// succeeds.
        /// </summary>
        private CalculatedOrder _order;
        private ICommand _onCheckoutClicked;

        /// <summary>
        /// Raised with the session's ship method ID once the order has its ship methods.
        /// </summary>
        public event EventHandler<int> ShipMethodsUpdated;
        /// <summary>
        /// Raised after each successful calculation with the row view models for the cart lines,
        /// before ShipMethodsUpdated.
        /// </summary>
        public event EventHandler<List<CartItemViewModel>> ItemsUpdated;

        public CalculatedOrder Order
        {
            get { return _order; }
            set
            {
                if (Equals(_order, value)) return;
                _order = value;
                OnPropertyChanged();
            }
        }

        public ICommand OnCheckoutClicked
        {
            // The command is created once and kept, so every binding gets the same instance.
            get { return _onCheckoutClicked ?? (_onCheckoutClicked = new Command(async () => await PlaceOrderAsync())); }
        }

        /// <summary>
        /// Each call builds a new cart object for the current identity's order items.
        /// PlaceOrderAsync keeps one instance, so Clear and SaveChanges act on the same cart object
        /// whose lines it ordered.
        /// </summary>
        private static ShoppingCart Cart()
        {
            return new ShoppingCart(App.Identity.CustomerID, ShoppingCartItemType.Order);
        }

        public void SetShipMethodID(int shipMethodID)
        {
            // The choice is stored on the shared session and saved, so the next
            // CalculateOrderAsync and PlaceOrderAsync use it.
            ShoppingContext.ShipMethodID = shipMethodID;
            ShoppingContext.SaveChanges();
        }

        public async Task CalculateOrderAsync()
        {
            IsBusy = true;
            try
            {
                var configuration = ShoppingContext.GetConfiguration();
                // Until a ship method is chosen, the market's default is the session's.
                if (ShoppingContext.ShipMethodID == 0)
                {
                    ShoppingContext.ShipMethodID = configuration.DefaultShipMethodID;
                }
                // The lines are read once, and the same array feeds both the item rows and the
                // pricing request, so both describe the same lines.
                var lines = Cart().Items.ToArray();
                var items = await CartItemViewModel.GetItemsAsync(lines, configuration);
                Order = await App.DataService.CalculateOrderAsync(configuration, lines, ShoppingContext.ShippingAddress, ShoppingContext.ShipMethodID, ShoppingContext.CustomerID);

                ItemsUpdated?.Invoke(this, items);
                // ShipMethodsUpdated fires only when the reply carries a ship method list;
                // ItemsUpdated fires in either case.
                if (Order.ShipMethods != null)
                {
                    ShipMethodsUpdated?.Invoke(this, ShoppingContext.ShipMethodID);
                }
            }
            catch (Exception exception)
            {
                await SetDataError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Creates the order from the cart and the session, pays it with the session's payment
        /// method on file, then empties the cart, starts a new session and shows the new order.
        /// A refused order, or a refused payment of the created order, is shown to the member and
        /// keeps the cart and the session.
        /// </summary>
        private async Task PlaceOrderAsync()
        {
            IsBusy = true;
            try
            {
                var cart = Cart();
                var address = ShoppingContext.ShippingAddress;
                // The order request is built from the same configuration, lines, address and ship
                // method as pricing; the address's contact fields are then copied onto it.
                var request = ApiDataService.OrderRequest<CreateOrderMobileRequest>(ShoppingContext.GetConfiguration(), cart.Items.ToArray(), address, ShoppingContext.ShipMethodID);
                request.FirstName = address.FirstName;
                request.LastName = address.LastName;
                request.Company = address.Company;
                request.Address2 = address.Address2;
                request.Phone = address.Phone;
                request.Email = address.Email;

                var reply = await App.ExigoMobileApi.OrdersService.CreateOrder(request);
                // Payment runs only when creation succeeded; otherwise the creation result is the
                // one checked. For example, if creation succeeds but the card is refused, the
                // payment result's errors are shown and the cart stays.
                var result = reply.Result.Status == ResultStatus.Success ? await PayAsync(reply.OrderId) : reply.Result;
                if (result.Status != ResultStatus.Success)
                {
                    // The errors are joined one per line into a single alert message.
                    await Page.DisplayAlert(Labels.Error, string.Join("\n", result.Errors), Labels.OK);
                    return;
                }

                cart.Clear();
                cart.SaveChanges();
                // The new session goes through the setter, which also ties it to the current
                // identity, so the other shop pages see it.
                ShoppingContext = await new ShoppingCartSessionRepository().CreateNewSessionAsync<OrderSession>(ShoppingContext.CustomerID);
                await App.Navigation.PushAsync(new OrderCompleteView(reply.OrderId));
            }
            catch (Exception exception)
            {
                await SetDataError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Picks the payment call by the session's payment method type. Both bank account types
        /// debit the bank account on file, and the three wallet types charge the wallet. Every
        /// other type charges a card token: the secondary card for SecondaryCreditCard, the primary
        /// card otherwise.
        /// </summary>
        private async Task<ApiResult> PayAsync(int orderID)
        {
            var payments = App.ExigoMobileApi.PaymentService;
            switch (ShoppingContext.PaymentMethod.PaymentMethodType)
            {
                case PaymentMethodType.PrimaryBankAccount:
                case PaymentMethodType.NewBankAccount:
                    return (await payments.DebitBankAccountOnFile(new DebitBankAccountOnFileMobileRequest { OrderId = orderID })).Result;
                case PaymentMethodType.PrimaryWallet:
                case PaymentMethodType.SecondaryWallet:
                case PaymentMethodType.NewWallet:
                    return (await payments.ChargeWalletAccountOnFile(new ChargeWalletAccountOnFileMobileRequest { OrderId = orderID })).Result;
                default:
                    var secondary = ShoppingContext.PaymentMethod.PaymentMethodType == PaymentMethodType.SecondaryCreditCard;
                    return (await payments.ChargeCreditCardTokenOnFile(new ChargeCreditCardTokenOnFileMobileRequest
                    {
                        OrderId = orderID,
                        CreditCardAccountType = secondary ? ObbeTo.Shared.AccountCreditCardType.Secondary : ObbeTo.Shared.AccountCreditCardType.Primary
                    })).Result;
            }
        }
    }
}
