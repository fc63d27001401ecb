/*
 * Holds the screen with a spinner and an authenticating message while the API version is checked,
 * then replaces the application's main page. On each appearance it sets App.IsApiError when the
 * check fails and sends the user to UpdateView in that case, otherwise to MasterView.
 */
using System;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    public class ReauthenticateView : ContentPage
    {
        private LoginViewModel _viewModel;
        private LoginViewModel ViewModel { get { return _viewModel ?? (_viewModel = new LoginViewModel()); } }

        public ReauthenticateView()
        {
            // IsBusy stays true until the main page has been swapped in OnAppearing.
            IsBusy = true;

            BackgroundColor = Color.FromHex("#eee");

            ActivityIndicator loader = new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = true,
                IsEnabled = true,
                WidthRequest = 50,
                HeightRequest = 50,
                Color = App.Colors.Muted
            };
            Label label = new Label
            {
                Text = Core.Resources.Labels.AuthenticatingMessage,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = App.Colors.Muted
            };

            StackLayout loginStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = App.Layouts.Margin,
                Spacing = 0
            };
            loginStackLayout.Children.Add(loader);
            loginStackLayout.Children.Add(label);

            Content = loginStackLayout;
        }

        protected override async void OnAppearing()
        {
            // The check is awaited before base.OnAppearing runs. The flag is only ever set to true
            // here and never cleared, so a value set earlier still leads to UpdateView even when
            // this check passes.
            if (!await Helpers.ApiVersionHelper.CheckIsApiCompatible())
            {
                App.IsApiError = true;
            }
            base.OnAppearing();

            if (App.IsApiError)
                // Navigate to Update view if API Mobile server version is newer than installed mobile App version
                Application.Current.MainPage = new UpdateView();
            else
                Application.Current.MainPage = new MasterView();

            IsBusy = false;

        }
    }
}
