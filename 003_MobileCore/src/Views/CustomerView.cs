/*
 * Builds a customer's detail page. The view model first loads the customer by ID. The page then
 * drops other customer pages from the navigation stack and lays out a header with avatar, name and
 * ID, followed by sections for rank, phone numbers, email, address and, for the signed-in
 * customer, enroller and sponsor. Each section method returns a list of rows, and OnInitializing
 * joins them with separators inside a scroll view, or shows an empty-list message when no customer
 * came back. Rows start calls, texts, email and map navigation through App.Device.PhoneService, or
 * push further pages through App.Navigation. The section methods read ViewModel.Customer, so they
 * run only after GetCustomerAsync and the customer check.
 */
namespace Mobile.Core.Views
{
	using Mobile.Core.Controls;
	using Mobile.Core.Converters;
	using Mobile.Core.Gestures;
	using Mobile.Core.Models;
	using Mobile.Core.ViewModels;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Xamarin.Forms;
	using Resources = Core.Resources.Labels;

	public class CustomerView : AuthenticatedContentPage<CustomerViewModel>
	{
		/// <summary>
		/// Set by Header on each build and used there as the anchor for the positions of the name
		/// and ID labels.
		/// </summary>
		private Avatar avatar;

		/// <summary>
		/// Stores the requested ID on the view model before loading and binds the title to the
		/// customer's full name, so the title fills in once Customer is set; until OnInitializing
		/// replaces Content, a loading layout shows.
		/// </summary>
		public CustomerView(int customerID) : base()
		{
			ViewModel.CustomerID = customerID;
			this.SetBinding(Page.TitleProperty, new Binding("Customer.FullName"));

			Content = new LoadingLayout();
		}

		protected override async void OnInitializing()
		{
			try
			{
				await ViewModel.GetCustomerAsync();
			}
			catch (Exception ex)
			{
				// A load failure is logged and alerted with the requested ID in the message; the
				// method then carries on, and the IsDataError check below decides whether to stop.
				ExceptionExtensions.LogWithAlert(this, ex, string.Format(Core.Resources.Labels.Error_CustomerIdNotFound, ViewModel.CustomerID));
			}

			// On a data error the loading layout stays as Content and no sections are built.
			if (ViewModel.IsDataError)
			{
				return;
			}

			try
			{
				// ToList snapshots the matches first, so RemovePage doesn't change the stack while
				// it is being enumerated. Every CustomerView other than ViewModel.Page is removed,
				// which keeps the enroller and sponsor links from piling customer pages onto the
				// stack.
				var otherCustomerViews = App.Navigation.NavigationStack.Where(page => !page.Equals(ViewModel.Page)).Where(page => page is CustomerView).ToList();
				foreach (var page in otherCustomerViews)
				{
					App.Navigation.RemovePage(page);
				}
			}
			catch (Exception ex)
			{
				// A failure to prune the stack is alerted but doesn't stop the page from being
				// built.
				ExceptionExtensions.LogWithAlert(this, ex, "Couldn't remove other customer views");
			}

			var scroll = new ScrollView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, IsClippedToBounds = true };

			var layout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Color.White,
				Spacing = 0
			};
			// The header is built before the customer check, but layout only becomes the scroll's
			// content in the found branch; otherwise the header is discarded.
			layout.Children.Add(Header());

			if (ViewModel.Customer != null && ViewModel.Customer.CustomerID > 0)
			{
				// statusId stays 0, so the test below adds the enroller and sponsor section only
				// when the shown customer is App.Identity.CustomerID, the signed-in one.
				int statusId = 0;
				// List order is display order; each inner list holds the rows of one section and
				// may be empty.
				var sections = new List<List<Layout<View>>>
				{
					Metrics(),
					PhoneNumbers(),
					Emails(),
					Addresses(),
				};

				if (statusId != 0 || ViewModel.Customer.CustomerID == App.Identity.CustomerID)
				{
					sections.Add(EnrollerSponsor());
				}

				// A separator precedes every section after the first, whether or not that section
				// has rows. With the four base sections that makes three separators, and an empty
				// Emails list still leaves its separator in place, next to the one before
				// Addresses.
				for (int i = 0; i < sections.Count; i++)
				{
					var section = sections[i];

					if (i > 0)
					{
						layout.Children.Add(App.Controls.ListItemSeparator());
					}

					foreach (var listItem in section)
					{
						layout.Children.Add(listItem);
					}
				}

				scroll.Content = layout;
			}
			else
			{
				// Reached when the customer is null or has an ID of 0 or less, for example a
				// lookup that returned nothing without setting IsDataError.
				var layoutLoadingListEmpty = new EmptyListLayout(Core.Resources.Labels.Error_NoCustomerFound, "emptylist_user.png", false)
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};

				scroll.Content = layoutLoadingListEmpty;
			}

			// Replacing Content swaps out the LoadingLayout set in the constructor.
			Content = scroll;
		}

		/// <summary>
		/// Lays out a colored band with the avatar at its top left and the name and ID labels
		/// stacked to its right; both label positions chain from the avatar, so it must be added
		/// first.
		/// </summary>
		protected RelativeLayout Header()
		{
			var layout = new RelativeLayout();

			var backgroundBox = new BoxView { Color = App.Colors.Secondary };
			// The band is as tall as the 48-unit avatar plus a margin above and below, e.g. 68
			// with a margin of 10.
			layout.Children.Add(backgroundBox,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.Constant(48 + (App.Layouts.Margin * 2)));

			// Kept in a field; created from the requested ID, as Header runs before OnInitializing
			// checks that the customer was found.
			avatar = new Avatar(ViewModel.CustomerID, false);
			layout.Children.Add(avatar,
				Constraint.Constant(App.Layouts.Margin),
				Constraint.Constant(App.Layouts.Margin),
				Constraint.Constant(48),
				Constraint.Constant(48));

			var nameLabel = new Label { FontSize = App.Fonts.Heading5, TextColor = Color.White };
			nameLabel.SetBinding(Label.TextProperty, "Customer.FullName");
			var dropShadowNameLabel = App.Controls.DropShadowLabel(nameLabel);
			// Starts one margin to the right of the avatar and aligns with its top. The width
			// subtracts the avatar and three margins (left edge, gap, right edge), e.g. 360 - 48 -
			// 30 = 282 for a parent 360 wide with a margin of 10.
			layout.Children.Add(dropShadowNameLabel,
				Constraint.RelativeToView(avatar, (parent, sibling) => sibling.X + sibling.Width + App.Layouts.Margin),
				Constraint.RelativeToView(avatar, (parent, sibling) => sibling.Y),
				Constraint.RelativeToView(avatar, (parent, sibling) => parent.Width - sibling.Width - (App.Layouts.Margin * 3)),
				Constraint.Constant(App.Fonts.Heading5 * 1.3));

			var idLabel = new Label { FontSize = App.Fonts.Body, TextColor = Color.White };
			// Prefixes the bound ID with '#', so 1234 shows as '#1234'.
			idLabel.SetBinding(Label.TextProperty, new Binding
			{
				Path = "Customer.CustomerID",
				Converter = new ValueConverter<string>(value => string.Format("#{0}", value))
			});
			var dropShadowIdLabel = App.Controls.DropShadowLabel(idLabel);
			// Placed directly under the name label at the same X and width, with a fixed height of
			// 20.
			layout.Children.Add(dropShadowIdLabel,
				Constraint.RelativeToView(dropShadowNameLabel, (parent, sibling) => sibling.X),
				Constraint.RelativeToView(dropShadowNameLabel, (parent, sibling) => sibling.Y + sibling.Height),
				Constraint.RelativeToView(dropShadowNameLabel, (parent, sibling) => sibling.Width),
				Constraint.Constant(20));

			return layout;
		}

		/// <summary>
		/// Builds up to three rows (home, work, mobile) and skips empty numbers; tapping a row's
		/// main area calls the number, and its secondary icon sends an SMS.
		/// </summary>
		protected List<Layout<View>> PhoneNumbers()
		{
			var items = new List<Layout<View>>();

			var generateNumberLayout = new Func<string, string, ListItemLayout>((label, value) =>
			{
				return new ListItemLayout
				{
					BindingContext = value,
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(value),
						App.Controls.SecondaryContentLabel(label)
					},
					PrimaryGestures = new List<IGestureRecognizer>
					{
						GestureRecognizerFactory.AnimatedTap(view =>
						{
							// Does nothing when there is no phone service; a failed call is logged
							// with an alert.
							if (!string.IsNullOrEmpty(value) && App.Device.PhoneService != null)
							{
								try
								{
									App.Device.PhoneService.StartCall(value);
								}
								catch (Exception ex)
								{
									ExceptionExtensions.LogWithAlert(this, ex, Core.Resources.Labels.Error_UnableToStartPhoneService);
								}
							}
						})
					}
				};
			});

			if (!string.IsNullOrEmpty(ViewModel.Customer.Phone))
			{
				var primary = generateNumberLayout(Core.Resources.Labels.Home, ViewModel.Customer.Phone);
				primary.PrimaryIcon = new Image { Source = "icon_phone.png" };
				primary.SecondaryIcon = new Image { Source = "icon_sms.png" };
				// The SMS handlers read the number from ViewModel.Customer when tapped, not from
				// the value captured when the row was built.
				primary.SecondaryGestures.Add(GestureRecognizerFactory.AnimatedTap(view =>
				{
					if (!string.IsNullOrEmpty(ViewModel.Customer.Phone) && App.Device.PhoneService != null)
					{
						App.Device.PhoneService.StartSMS(ViewModel.Customer.Phone);
					}
				}));
				items.Add(primary);
			}

			if (!string.IsNullOrEmpty(ViewModel.Customer.Phone2))
			{
				var phone2Info = generateNumberLayout(Core.Resources.Labels.Work, ViewModel.Customer.Phone2);
				phone2Info.SecondaryIcon = new Image { Source = "icon_sms.png" };
				phone2Info.SecondaryGestures.Add(GestureRecognizerFactory.AnimatedTap(view =>
				{
					if (!string.IsNullOrEmpty(ViewModel.Customer.Phone2) && App.Device.PhoneService != null)
					{
						App.Device.PhoneService.StartSMS(ViewModel.Customer.Phone2);
					}
				}));
				items.Add(phone2Info);
			}

			if (!string.IsNullOrEmpty(ViewModel.Customer.MobilePhone))
			{
				var mobileInfo = generateNumberLayout(Core.Resources.Labels.Mobile, ViewModel.Customer.MobilePhone);
				// Unlike the home and work rows, the mobile row shows the SMS icon only if a phone
				// service exists when the row is built.
				if (App.Device.PhoneService != null)
				{
					mobileInfo.SecondaryIcon = new Image { Source = "icon_sms.png" };
					mobileInfo.SecondaryGestures.Add(GestureRecognizerFactory.AnimatedTap(view =>
					{
						if (!string.IsNullOrEmpty(ViewModel.Customer.MobilePhone))
						{
							App.Device.PhoneService.StartSMS(ViewModel.Customer.MobilePhone);
						}
					}));
				}
				items.Add(mobileInfo);
			}

			// Only the first row, whichever number it holds, gets the half-size phone icon. On the
			// home row this repeats the icon already set above, and the later rows get none.
			if (items.Count > 0)
			{
				((ListItemLayout)items.First()).PrimaryIcon = new Image { Source = "icon_phone.png" };
				((ListItemLayout)items.First()).PrimaryIconSize = IconSize.Half;
			}

			return items;
		}

		/// <summary>
		/// Returns zero or one row for the customer's email; tapping it opens email through the
		/// phone service, and failures are alerted.
		/// </summary>
		protected List<Layout<View>> Emails()
		{
			var sections = new List<Layout<View>>();

			var generateEmailLayout = new Func<string, string, ListItemLayout>((label, value) =>
			{
				return new ListItemLayout
				{
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(value),
					},
					PrimaryGestures = new List<IGestureRecognizer>
					{
						GestureRecognizerFactory.AnimatedTap(view =>
						{
							try
							{
								App.Device.PhoneService.StartEmail(value);
							}
							catch (Exception ex)
							{
								ExceptionExtensions.LogWithAlert(this, ex, Core.Resources.Labels.Error_UnableToStartEmailService);
							}
						})
					}
				};
			});

			if (!string.IsNullOrEmpty(ViewModel.Customer.Email))
			{
				sections.Add(generateEmailLayout("Email", ViewModel.Customer.Email));
			}

			// The first row gets the mail icon; since there is at most one row, that is the email
			// row itself.
			if (sections.Count > 0)
			{
				((ListItemLayout)sections.First()).PrimaryIcon = new Image { Source = "icon_mail.png" };
				((ListItemLayout)sections.First()).PrimaryIconSize = IconSize.Half;
			}

			return sections;
		}

		/// <summary>
		/// Returns one row for the main address when it is complete, showing the street display and
		/// city/state/zip lines; tapping starts map navigation to it.
		/// </summary>
		protected List<Layout<View>> Addresses()
		{
			var sections = new List<Layout<View>>();

			var generateAddressLayout = new Func<Address, ListItemLayout>(value =>
			{
				// A null address, or one whose ToString is empty, gets a blank row with no content
				// and no tap handler.
				if (value == null || string.IsNullOrEmpty(value.ToString()))
					{ return new ListItemLayout(); }

				return new ListItemLayout
				{
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(value.AddressDisplay),
						App.Controls.PrimaryContentLabel(value.CityStateZip),
					},
					PrimaryGestures = new List<IGestureRecognizer>
					{
						GestureRecognizerFactory.AnimatedTap(view =>
						{
							try
							{
								App.Device.PhoneService.StartNavigation(value);
							}
							catch (Exception ex)
							{
								ExceptionExtensions.LogWithAlert(this, ex, Core.Resources.Labels.Error_UnableToStartNavigationService);
							}
						})
					}
				};
			});

			if (ViewModel.Customer.MainAddress.IsComplete)
			{
				sections.Add(generateAddressLayout(ViewModel.Customer.MainAddress));
			}

			if (sections.Count > 0)
			{
				((ListItemLayout)sections.First()).PrimaryIcon = new Image { Source = "icon_mapmarker.png" };
				((ListItemLayout)sections.First()).PrimaryIconSize = IconSize.Half;
			}

			return sections;
		}

		/// <summary>
		/// Builds rows linking to the enroller and sponsor. Tapping one pushes a new CustomerView
		/// without animation, and that view's OnInitializing then removes this one from the stack.
		/// </summary>
		protected List<Layout<View>> EnrollerSponsor()
		{
			var sections = new List<Layout<View>>();

			var generateCustomerLayout = new Func<string, Customer, ListItemLayout>((label, value) =>
			{
				return new ListItemLayout
				{
					PrimaryIcon = new Avatar(value.CustomerID, false),
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(value.FullName),
						App.Controls.SecondaryContentLabel(label)
					},
					PrimaryGestures = new List<IGestureRecognizer>
					{
						GestureRecognizerFactory.AnimatedTapAsync(async view =>
						{
							await App.Navigation.PushAsync(new CustomerView(value.CustomerID), false);
						})
					}
				};
			});

			// When both exist with the same ID, e.g. EnrollerID 7 and SponsorID 7, a single row
			// with the combined label replaces the two separate rows.
			if (ViewModel.Customer.Enroller != null && ViewModel.Customer.Sponsor != null && ViewModel.Customer.EnrollerID == ViewModel.Customer.SponsorID)
			{
				sections.Add(generateCustomerLayout(Core.Resources.Labels.EnrollerAndSponsor, ViewModel.Customer.Enroller));
			}
			else
			{
				if (ViewModel.Customer.Enroller != null)
				{
					sections.Add(generateCustomerLayout(Core.Resources.Labels.Enroller, ViewModel.Customer.Enroller));
				}

				if (ViewModel.Customer.Sponsor != null)
				{
					sections.Add(generateCustomerLayout(Core.Resources.Labels.Sponsor, ViewModel.Customer.Sponsor));
				}
			}

			return sections;
		}

		/// <summary>
		/// Returns a rank row only for customers who are neither retail nor inactive; every other
		/// customer gets an empty section.
		/// </summary>
		protected List<Layout<View>> Metrics()
		{
			var sections = new List<Layout<View>>();

			var generateLayout = new Func<string, string, Page, ListItemLayout>((label, sublabel, page) =>
			{
				return new ListItemLayout
				{
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>
					{
						App.Controls.PrimaryContentLabel(label),
						App.Controls.SecondaryContentLabel(sublabel)
					},
					PrimaryGestures = new List<IGestureRecognizer>
					{
						GestureRecognizerFactory.AnimatedTap(async view =>
						{
							await App.Navigation.PushAsync(page);
						})
					}
				};
			});

			if (ViewModel.Customer.CustomerTypeID != CustomerTypes.RetailCustomer && ViewModel.Customer.CustomerStatusID != CustomerStatuses.Inactive)
			{
				// The RankListView is created here, while the section is built, and that same page
				// instance is pushed on each tap.
				var rank = generateLayout(Core.Resources.Labels.RanksProgress, ViewModel.Customer.Rank.RankDescription, new RankListView(ViewModel.CustomerID, ViewModel.Customer.FirstName));
				rank.PrimaryIcon = new Image { Source = "icon_text.png" };
				rank.PrimaryIconSize = IconSize.Half;
				sections.Add(rank);
			}

			return sections;
		}
	}
}
