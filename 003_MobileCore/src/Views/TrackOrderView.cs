using System;
using Xamarin.Forms;
using Mobile.Core.Controls;
using System.Threading.Tasks;

namespace Mobile.Core.Views
{
    public class TrackOrderView : AuthenticatedContentPage
    {
        private LoadingLayout loadingLayout;

        public TrackOrderView(int orderID)
        {
            Title = Core.Resources.Labels.TrackOrder;
            Padding = App.Layouts.ModalPadding;

            loadingLayout = new LoadingLayout();
            loadingLayout.Indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            loadingLayout.Indicator.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy");
            Content = loadingLayout;

            // Initialize runs on a thread-pool task, so the constructor returns without waiting.
            // Content is replaced through the main thread afterwards.
            Task.Run(() => Initialize());
        }

        /// <summary>
        /// After loading, the loading layout is replaced with an empty vertical stack.
        /// </summary>
        public async Task Initialize()
        {
            await Load();
            Device.BeginInvokeOnMainThread(() => {
                // Initialize the layout
                Content = new StackLayout() {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0),
                    Spacing = (double)0
                };
            });

        }

        /// <summary>
        /// No awaits, so this completes synchronously.
        /// </summary>
        public async Task Load()
        {
        }
    }
}
