/*
 * Shows a fixed message saying this app version needs an update, with an Update button that opens
 * the platform's update address from ApiSettings. The content is built in OnAppearing, so each
 * appearance replaces it with a new message, button and layout.
 */
using System;
using Mobile.Core.Settings;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    internal class UpdateView : ContentPage
    {

        public UpdateView()
        {
            this.Title = "Update";
            this.BackgroundColor = Color.White;
        }

        protected override void OnAppearing()
        {
            var message = new Label()
            {
                Text = "This application version is old and in need of an update."
            };

            var updateButton = new Button()
            {
                Text = "Update"
            };

            updateButton.Clicked += (sender, args) =>
            {
                // Device.RuntimePlatform picks the address: iOSUpdateUrl on iOS and DroidUpdateUrl
                // on Android.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        Device.OpenUri(new Uri(ApiSettings.iOSUpdateUrl));
                        break;

                    case Device.Android:
                        Device.OpenUri(new Uri(ApiSettings.DroidUpdateUrl));
                        break;

                    // On any other platform, tapping the button does nothing.
                    default:
                        // Windows
                        break;
                }
            };

            var primaryLayout = new StackLayout()
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        VerticalOptions = LayoutOptions.Center,
                                        HorizontalOptions = LayoutOptions.Center,
                                        Margin = 10,
                                        Padding = 15
                                    };

            primaryLayout.Children.Add(message);
            primaryLayout.Children.Add(updateButton);

            this.Content = primaryLayout;
        }
    }
}
