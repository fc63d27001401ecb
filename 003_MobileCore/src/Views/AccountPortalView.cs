/*
 * Builds the account settings screen as a scrollable list of tappable menu entries, most of which
 * push another management page onto the app's navigation stack. Page setup runs from
 * OnInitializing, which calls OnInitializingSuccessAsync and turns any exception into a logged
 * alert. The profile photo entry opens an action sheet, then removes, captures or picks a photo
 * and sends an "AvatarUpdated" message on success. While that work runs, IsUpdatingAvatar is true,
 * and a bound semi-transparent overlay with a spinner covers the page.
 */
using System;

using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Mobile.Core.Views
{
	public class AccountPortalView : AuthenticatedContentPage
	{
		public AccountPortalView()
		{
			Title = Core.Resources.Labels.Settings;
		}

		/// <summary>
		/// Calls the base step first, then builds the page; any exception from building is shown to
		/// the user and logged rather than propagated.
		/// </summary>
		protected override async void OnInitializing()
		{
			base.OnInitializing();

			try
			{
				await OnInitializingSuccessAsync();
			}
			catch (Exception e)
			{
				this.LogWithAlert(e, string.Format(Core.Resources.Labels.Alert_GenericErrorBodyWithExceptionFormat, e.Message));
			}
		}

        bool _isUpdatingAvatar = false;
        /// <summary>
        /// Raises a change notification only when the value actually changes, so repeated sets with
        /// the same value leave the bound overlay untouched.
        /// </summary>
        public bool IsUpdatingAvatar
        {
            set
            {
                if (value != _isUpdatingAvatar)
                {
                    _isUpdatingAvatar = value;
                    OnPropertyChanged("IsUpdatingAvatar");
                }
            }
            get { return _isUpdatingAvatar; }
        }

		protected override async Task OnInitializingSuccessAsync()
		{
			var menuItems = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Spacing = 0
			};

			// Each entry shows a single label, and a tap runs the supplied action; the tapped
			// sender is discarded.
			Func<string, Action, Controls.ListItemLayout> menuItem = (title, clicked) =>
			{
				var item = new Controls.ListItemLayout()
				{
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(title)
					}
				};

				item.PrimaryGestures.Add(Gestures.GestureRecognizerFactory.AnimatedTap((sender) => clicked()));

				return item;
			};

			var items = new List<View>
			{
				menuItem(Core.Resources.Labels.UpdateProfilePhoto, PresentAvatarOptions),
				menuItem(Core.Resources.Labels.Profile, () => App.Navigation.PushAsync(new ManageProfileView())),
				menuItem(Core.Resources.Labels.PaymentMethod, () => App.Navigation.PushAsync(new Account.ManagePaymentMethodView())),
				menuItem(Core.Resources.Labels.ManageWebAlias, () => App.Navigation.PushAsync(new ManageWebAliasView())),
				menuItem(Core.Resources.Labels.UpdateAddress, () => App.Navigation.PushAsync(new ManageAddressesView())),
				menuItem(Core.Resources.Labels.NotificationsPreferences, () => App.Navigation.PushAsync(new ManageNotificationsView())),
				menuItem(Core.Resources.Labels.PrivacyInformation, () => App.Navigation.PushAsync(new ManagePrivacyView())),
			};

			// A separator follows every entry, including the last, so seven entries produce
			// fourteen children.
			foreach (View item in items)
			{
				menuItems.Children.Add(item);
				menuItems.Children.Add(App.Controls.Separator());
			}

			var scrollView = new ScrollView()
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Content = menuItems
			};

			// The scroll view fills the whole parent, since its position is fixed at 0,0 and its
			// size follows the parent's width and height.
			var layout = new RelativeLayout();
			layout.Children.Add(scrollView,
								Constraint.Constant(0),
								Constraint.Constant(0),
								Constraint.RelativeToParent((p) => p.Width),
								Constraint.RelativeToParent((p) => p.Height));
            
            //Handle Avatar updates
            var loadingBox = new RelativeLayout()
            {
                BackgroundColor = Color.FromHex("#eee"),
                Opacity = 0.54
            };
            // Binding to the page itself ties the overlay's visibility to IsUpdatingAvatar, so it
            // is hidden until an avatar operation starts.
            loadingBox.BindingContext = this;
            loadingBox.SetBinding(IsVisibleProperty, "IsUpdatingAvatar");

            var loading = new ActivityIndicator
            {
                Color = Color.Black,
                IsEnabled = true,
                IsRunning = true,
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Centres a fixed 50 by 50 spinner by subtracting half its size from the parent's
            // midpoint; a 400-wide parent gives x = 200 - 25 = 175.
            loadingBox.Children.Add(loading,
                                    Constraint.RelativeToParent((p) => (p.Width / 2) - 25),
                                    Constraint.RelativeToParent((p) => (p.Height / 2) - 25),
                                    Constraint.Constant(50),
                                    Constraint.Constant(50));
            // Added after the scroll view, the overlay sits above the menu and covers the full
            // page while visible.
            layout.Children.Add(loadingBox,
                                Constraint.Constant(0),
                                Constraint.Constant(0),
                                Constraint.RelativeToParent((p) => p.Width),
                                Constraint.RelativeToParent((p) => p.Height));

			Content = layout;
		}

		#region Action Methods
		private async void PresentAvatarOptions()
		{
			string action = await DisplayActionSheet(Core.Resources.Labels.SetProfilePicture, Core.Resources.Labels.Cancel, Core.Resources.Labels.RemoveCurrentPhoto, new string[] { Core.Resources.Labels.TakePhoto, Core.Resources.Labels.ChooseFromLibrary });

			// Cancel and any other choice match neither branch, so the overlay only flashes on and
			// off without doing any work.
			Device.BeginInvokeOnMainThread(async () =>
			{
                IsUpdatingAvatar = true;
				if (action == Core.Resources.Labels.RemoveCurrentPhoto)
				{
					try
					{
						await App.DataService.SetDefaultCustomerAvatar(App.Identity.CustomerID);
						MessagingCenter.Send(this, "AvatarUpdated");
					}
					catch (Exception ex)
					{
						this.LogWithAlert(ex, "Unable to remove avatar photo, please try again.");
					}
				}
				else if (action == Core.Resources.Labels.TakePhoto || action == Core.Resources.Labels.ChooseFromLibrary)
				{
					try
					{
						var resizedPhoto = await Helpers.AvatarHelper.TakePhoto(action);

						// A zero-length photo skips cropping, upload and the update message,
						// though the overlay is still cleared afterwards.
						if (resizedPhoto.Bytes.Length > 0)
						{
							// Crops the resized photo to a fixed 500 by 500 before it is set as
							// the new avatar.
							var croppedPhoto = Helpers.AvatarHelper.CropImage(resizedPhoto, 500, 500);
							await Helpers.AvatarHelper.SetNewAvatar(croppedPhoto);

							App.Logger.Log("Customer avatar updated");
							MessagingCenter.Send(this, "AvatarUpdated");
						}

						resizedPhoto = null;
					}
					catch (Exception ex)
					{
						this.LogWithAlert(ex, "Unable to upload new avatar photo, please try again.");
					}
				}
                // Reached after either branch, including when it caught an exception, so the
                // overlay always hides once the work ends.
                IsUpdatingAvatar = false;
			});
		}
		#endregion
    }
}
