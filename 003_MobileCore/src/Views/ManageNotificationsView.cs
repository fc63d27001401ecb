/*
 * Builds a settings page with one switch for push notifications, bound by property name to the
 * view model's AllowPushNotifications. The constructor sets the title and uses the lazily created
 * view model as binding context. OnInitializing awaits OnInitializingSuccessAsync, which builds a
 * scroll view around a padded stack layout. Any exception from that build is logged and shown as
 * an alert.
 */
using System;
using Mobile.Core.ViewModels;
using Xamarin.Forms;
using System.Threading.Tasks;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
	public class ManageNotificationsView : AuthenticatedContentPage
	{
		private ManageNotificationsViewModel _viewModel;
		/// <summary>
		/// Created on first access, which is the constructor's, so later reads return the instance
		/// already used as binding context.
		/// </summary>
		private ManageNotificationsViewModel ViewModel => this._viewModel ?? (this._viewModel = new ManageNotificationsViewModel());

		public ManageNotificationsView ()
		{
			this.Title = Labels.NotificationsPreferences;
			// Children added later inherit this binding context, so the switch's binding path
			// resolves against this view model.
			this.BindingContext = this.ViewModel;
		}

		protected override async void OnInitializing()
		{
			base.OnInitializing();

			try
			{
				await this.OnInitializingSuccessAsync();
			}
			catch(Exception ex)
			{
				// An exception from building the screen is logged and shown to the user
				// as an alert with its message.
				this.LogWithAlert(ex, string.Format(Labels.Alert_GenericErrorBodyWithExceptionFormat, ex.Message));
			}
		}

		protected override async Task OnInitializingSuccessAsync()
		{
			var scrollView = new ScrollView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			var layout = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness(App.Layouts.Margin),
				Children =
				{
					new StackLayout
					{
						// The row puts the label column beside the switch.
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
						Spacing = App.Layouts.Margin,
						Children =
						{
							new StackLayout
							{
								// Fill-and-expand lets the label column take the spare width,
								// leaving the switch at the row's end.
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children =
								{
									App.Controls.PrimaryContentLabel(Labels.PushNotifications),
									App.Controls.SecondaryContentLabel(Labels.PushNotificationsSettingDesc),
								},
							},
							new Switch
							{
								VerticalOptions = LayoutOptions.StartAndExpand,
							}
							.Bind(Switch.IsToggledProperty, nameof(ViewModel.AllowPushNotifications))
						}
					}
				}
			};

			scrollView.Content = layout;
			// The page content is assigned once the whole tree is built.
			this.Content = scrollView;
		}
	}
}
