/*
 * Fetches one of the signed-in member's orders by id and replaces the loading placeholder with a
 * scrolling layout built from it. The rows are fixed strings rather than bindings, so the page
 * shows the order as it stood when it was fetched. The Track button pushes TrackOrderView for the
 * same order id onto App.Navigation.
 */
using System;
using System.Linq;
using Mobile.Core.Converters;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// One order of the member's history: its date and status, lines, totals and where it ships,
    /// with a button that tracks it.
    /// </summary>
    public class OrderDetailView : AuthenticatedContentPage
    {
        private readonly int orderID;

        public OrderDetailView(int orderID)
        {
            this.orderID = orderID;
            // The title is the Order label, a space, and the id put through OrderIDFormat, the
            // same text the order list cell shows.
            Title = Labels.Order + " " + string.Format(Labels.OrderIDFormat, orderID);
            Padding = App.Layouts.ModalPadding;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            Order order;
            try
            {
                // The order is requested under App.Identity.CustomerID, the signed-in member,
                // together with the id the page was opened with.
                order = await App.DataService.GetCustomerOrderAsync(App.Identity.CustomerID, orderID);
            }
            catch (Exception exception)
            {
                OnInitializingError(exception);
                return;
            }

            var money = new CurrencySignConverter();
            // Wraps the currency converter for direct calls; its result is cast to string, and no
            // parameter or culture is passed.
            Func<decimal, string> amount = value => (string)money.Convert(value, typeof(string), null, null);
            var layout = new StackLayout
            {
                Children =
                {
                    DefinitionListLayout.Row(Labels.Order, string.Format(Labels.OrderIDFormat, order.OrderID)),
                    DefinitionListLayout.Row(Labels.OrderDate, order.OrderDate.ToString("d")),
                    DefinitionListLayout.Row(Labels.OrderStatus, order.OrderStatus.ToString()),
                    App.Controls.Subheader(Labels.Items)
                }
            };
            // A null Details list counts as no lines, and the Items subheader then stands alone.
            foreach (var line in order.Details ?? new ObbeTo.ResponseModels.OrderDetailReply[0])
                layout.Children.Add(DefinitionListLayout.Row(line.ItemDescription, string.Format(Labels.ItemQuantityFormat, line.Quantity.ToString("N0")) + "  " + amount(line.PriceTotal)));

            layout.Children.Add(App.Controls.Subheader(Labels.OrderTotal));
            layout.Children.Add(DefinitionListLayout.Row(Labels.SubTotal, amount(order.SubTotal)));
            layout.Children.Add(DefinitionListLayout.Row(Labels.ShippingTotal, amount(order.ShippingTotal)));
            layout.Children.Add(DefinitionListLayout.Row(Labels.TaxTotal, amount(order.TaxTotal)));
            layout.Children.Add(DefinitionListLayout.Row(Labels.Total, amount(order.Total)));

            // An Address is built here to reuse its AddressDisplay and CityStateZip formatting for
            // the order's ship-to fields.
            var shipTo = new Address { Address1 = order.Address1, Address2 = order.Address2, City = order.City, State = order.State, Zip = order.Zip, Country = order.Country };
            layout.Children.Add(App.Controls.Subheader(Labels.ShippingAddress));
            layout.Children.Add(App.Controls.SecondaryContentLabel(shipTo.AddressDisplay));
            layout.Children.Add(App.Controls.SecondaryContentLabel(shipTo.CityStateZip));
            layout.Children.Add(App.Controls.SecondaryContentLabel(shipTo.Country));
            // When ShipMethod is null, the row gets a null value instead of throwing.
            layout.Children.Add(DefinitionListLayout.Row(Labels.ShipMethod, order.ShipMethod?.ShipMethodDescription));

            var track = App.Controls.PrimaryButton(Labels.TrackOrder);
            track.Clicked += async (sender, e) => await App.Navigation.PushAsync(new TrackOrderView(orderID));
            layout.Children.Add(track);

            Content = new ScrollView { Content = layout };
        }
    }
}
