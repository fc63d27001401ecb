/*
 * Shows a placeholder page whose only content is a "Coming soon!" label; the empty view model
 * exists only to fill the page base's type parameter.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Views
{
	public class ComingSoonViewModel : ViewModel
	{

	}

	public class ComingSoonView : AuthenticatedContentPage<ComingSoonViewModel>
	{

		public ComingSoonView()
		{
			Title = "Coming soon!";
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

		/// <summary>
		/// Nothing is awaited here, so the label is set synchronously before the returned task
		/// completes.
		/// </summary>
		protected override async Task OnInitializingSuccessAsync()
		{
			Content = App.Controls.PrimaryContentLabel("Coming soon!");

		}

		protected override void OnInitializingError<T>(T exception)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				DisplayAlert("Error", "We were unable to get your page: " + exception.GetBaseException().Message, "Ok");
			});
		}

	}



}
