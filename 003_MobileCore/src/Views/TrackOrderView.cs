/*
 * Shows the shipment details of one order. The constructor puts a loading layout on screen and
 * starts Initialize on a background task. Initialize awaits Load, which stores the fetched order,
 * and then swaps in rows for the order number, status, ship method, carrier and tracking number.
 */
using System;
using Xamarin.Forms;
using Mobile.Core.Controls;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    public class TrackOrderView : AuthenticatedContentPage
    {
        private LoadingLayout loadingLayout;
        private readonly int orderID;
        /// <summary>
        /// The order stays null until Load completes; Initialize reads it only after awaiting Load.
        /// </summary>
        private Order order;

        public TrackOrderView(int orderID)
        {
            this.orderID = orderID;
            Title = Core.Resources.Labels.TrackOrder;
            Padding = App.Layouts.ModalPadding;

            loadingLayout = new LoadingLayout();
            // The indicator both spins and shows only while IsBusy is true on the page's binding
            // context.
            loadingLayout.Indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            loadingLayout.Indicator.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy");
            Content = loadingLayout;

            // Loading runs on a thread-pool task, so the constructor returns at once with the
            // loading layout on screen.
            Task.Run(() => Initialize());
        }

        /// <summary>
        /// After loading, the loading layout is replaced with the order's shipment rows.
        /// </summary>
        public async Task Initialize()
        {
            await Load();
            // After Task.Run the continuation is not on the UI thread, so the content swap is
            // posted to the main thread. A missing ship method or carrier passes null text to its
            // row instead of throwing.
            Device.BeginInvokeOnMainThread(() => {
                // Initialize the layout
                Content = new StackLayout() {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0),
                    Children = {
                        DefinitionListLayout.Row(Labels.Order, string.Format(Labels.OrderIDFormat, order.OrderID)),
                        DefinitionListLayout.Row(Labels.OrderStatus, order.OrderStatus.ToString()),
                        DefinitionListLayout.Row(Labels.ShipMethod, order.ShipMethod?.ShipMethodDescription),
                        DefinitionListLayout.Row(Labels.Carrier, order.ShipMethod?.ShipCarrier?.ShipCarrierDescription),
                        DefinitionListLayout.Row(Labels.TrackingNumber, order.TrackingNumber),
                    },
                    Spacing = 0
                };
            });

        }

        /// <summary>
        /// Reads the order, whose shipment data the page shows.
        /// </summary>
        public async Task Load()
        {
            // The order is fetched by the current identity's customer ID and this page's order ID.
            order = await App.DataService.GetCustomerOrderAsync(App.Identity.CustomerID, orderID);
        }
    }
}
