/*
 * Renders a Razor template to an HTML string and shows it in a fixed-height WebView on the page.
 * The view model is empty and serves only as the BindingContext. Failures during the build are
 * shown as an alert on the main thread.
 */
using System;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
	public class TestWebViewModel : ViewModel
	{
        
	}

	public class TestWebView : AuthenticatedContentPage
	{
		TestWebViewModel _viewModel;
		TestWebViewModel ViewModel
		{
			get { return _viewModel ?? (_viewModel = new TestWebViewModel()); }
		}

		public TestWebView() : base()
		{
			Title = "TestWebView";
			Padding = 0;
			BackgroundColor = App.Colors.Secondary;

			BindingContext = ViewModel;
		}

		protected override async void OnInitializing()
		{
			base.OnInitializing();
			try {
				await OnInitializingSuccessAsync();
			} catch (Exception ex) {
				OnInitializingError(ex);
			}

		}

		protected override async Task OnInitializingSuccessAsync()
		{
            var webStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Padding = App.Layouts.Margin,
			};

			// HeightRequest fixes the height at 150, since the stack it sits in does not stretch
			// it vertically.
			var webView = new WebView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 150,
				IsVisible = true,
			};

			// The template's Model is set before GenerateString, so the rendered HTML includes
			// that value.
			var template = new Mobile.Core.Views.Razor.HelloWorld
			{
				Model = "Joe",
			};

			var htmlContent = template.GenerateString();

			// Relative references in the HTML resolve against BaseUrl, which is the Android asset
			// folder, so images or styles there can be linked by name.
			webView.Source = new HtmlWebViewSource {
				Html = htmlContent,
				BaseUrl = "file:///android_asset/",
			};

			webStack.Children.Add(webView);
			Content = webStack;
		}

		protected override void OnInitializingError<T>(T exception)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				DisplayAlert("Error", "We were unable to get your cart: " + exception.GetBaseException().Message, "Ok");
			});
		}

	}

}
