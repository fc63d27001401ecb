/*
 * Centres a running ActivityIndicator in the primary colour inside a view that fills its parent.
 * Indicator is exposed so a caller can change it after construction.
 */
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// A spinning indicator in the middle, shown while a page loads.
    /// </summary>
    public class LoadingLayout : ContentView
    {
        public LoadingLayout()
        {
            Indicator = new ActivityIndicator
            {
                IsRunning = true,
                Color = App.Colors.Primary,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Filling both directions lets CenterAndExpand place the spinner in the middle of the
            // whole page.
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Content = Indicator;
        }

        public ActivityIndicator Indicator { get; private set; }
    }
}
