/*
 * Builds a page for choosing where an auto-order ships, from the customer's saved addresses or a
 * new address typed in place. The constructors only set fields on the view model and show a
 * loading placeholder. OnAuthenticatedAppearing fetches addresses if none were passed in, then
 * calls BuildUI, which replaces Content with a scrolling form. Each address row, and the "new
 * address" row, is a radio-style item whose icon and ship button follow the view model's
 * SelectedAddressType. Tapping a row changes that value, and the button sends the row's
 * AddressType to ShipToAddressCommand.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;

using Mobile.Core.Models;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Mobile.Core.Gestures;

namespace Mobile.Core.Views {
	public class ChooseAutoOrderShippingAddressView : AuthenticatedContentPage <ChooseAutoOrderShippingAddressViewModel>
	{
        public ChooseAutoOrderShippingAddressView ()
		{
			// Content stays a LoadingLayout until BuildUI runs after the page appears.
			Title = Core.Resources.Labels.ShippingAddress;
			Padding = 0;
			BackgroundColor = Color.White;

			// Load the LoadingLayout
			Content = new LoadingLayout ();
		}

        public ChooseAutoOrderShippingAddressView (AddressType selectedAddressType) : this ()
		{
			ViewModel.SelectedAddressType = selectedAddressType;
		}

		public ChooseAutoOrderShippingAddressView (IEnumerable <Address> addresses) : this ()
		{
			// ToList takes a snapshot of the sequence, and a null sequence throws here. A
			// non-empty list also means the fetch in OnAuthenticatedAppearing is skipped.
			ViewModel.Addresses = addresses.ToList ();
		}

        public ChooseAutoOrderShippingAddressView (IEnumerable <Address> addresses, AddressType selectedAddressType) : this ()
		{
			ViewModel.SelectedAddressType = selectedAddressType;
			ViewModel.Addresses = addresses.ToList ();
		}

		/// <summary>
		/// Builds the whole page from the current ViewModel.Addresses and replaces Content, so each
		/// call discards the previous tree.
		/// </summary>
		protected void BuildUI ()
		{
			// The ScrollView
			var scrollView = new ScrollView () {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// The contact fields are bound by path into ShoppingContext.ShippingAddress, so edits
			// go straight into that object and are not tied to any single address row.
			var stackLayout = new StackLayout () {
				Spacing = 0,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new ListItemLayout () {
						PrimaryIcon = new Image () { Source = "icon_user.png" },
						PrimaryContent = {
							new StackLayout () {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Spacing = App.Layouts.Margin / 2,
								Children = {
									App.Controls.Entry (Core.Resources.Labels.FirstName).Bind (FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.FirstName").Set (v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
									App.Controls.Entry (Core.Resources.Labels.LastName).Bind (FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.LastName").Set (v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
								}
							},
							App.Controls.HorizontalSpacer (App.Layouts.Margin / 2),
							App.Controls.EmailEntry ().Bind (FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.Email").Set (v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
							App.Controls.HorizontalSpacer (App.Layouts.Margin / 2),
							App.Controls.PhoneEntry ().Bind (FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.Phone").Set (v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
						}
					},
					App.Controls.Separator (App.Layouts.Margin / 2),
					App.Controls.Subheader (Core.Resources.Labels.ShippingAddress)
				}
			};

			// Rows are separated but not preceded by a separator. Three addresses give row,
			// separator, row, separator, row, and an empty list adds no rows.
			for (var i = 0; i < ViewModel.Addresses.Count; i++) {
				// Add a separator to all after the first
				if (i > 0) {
					stackLayout.Children.Add (App.Controls.ListItemSeparator ());
				}

				stackLayout.Children.Add (ShippingAddress (ViewModel.Addresses [i]));
			}

			// Add the ListItemSeparator before the new shipping address
			stackLayout.Children.Add (App.Controls.ListItemSeparator ());
			// The new-address row is always added, so there is a choice even when no saved
			// addresses exist.
			stackLayout.Children.Add (NewShippingAddress ());

			scrollView.Content = stackLayout;
			Content = scrollView;
		}

		/// <summary>
		/// Selection is matched by AddressType, not by the Address instance, so every address
		/// sharing the selected Type shows as chosen together.
		/// </summary>
		protected Layout <View> ShippingAddress (Address address)
		{
			Func<string, Label> generateSmallText = (text) => {
				var label = App.Controls.SecondaryContentLabel (text, 1, false);
				label.TextColor = App.Colors.Text;
				return label;
			};

			var stackLayout = new StackLayout () {
				Spacing = 0,
				Children = {
					new ListItemLayout () {
						PrimaryIcon = new Image ()
							.Bind (Image.SourceProperty, "SelectedAddressType", address, (value, parameter) => {
								var source = "icon_radiobutton_off.png";

								var addressParam = parameter as Address;

								if (addressParam != null && ((AddressType) value) == addressParam.Type) {
									source = "icon_radiobutton_on.png";
								}

								return source;
							}),
						PrimaryIconSize = IconSize.Half,
						PrimaryContent = new List<View> {
							generateSmallText (ViewModel.ShoppingContext.ShippingAddress.FullName),
							generateSmallText (address.AddressDisplay),
							generateSmallText (address.CityStateZip),
							generateSmallText (address.Country),
						},
						PrimaryGestures = new List<IGestureRecognizer> {
							GestureRecognizerFactory.AnimatedTapAsync (async view => {
								// Only the selection changes here. Shipping waits for the revealed
								// button.
								ViewModel.SelectedAddressType = address.Type;
							}, true)
						}
					}
				}
			};

			// Show the ship to this address button, when this address is selected
			stackLayout.Children.Add (new ListItemLayout () {
				ForcePrimaryIconSpacing = true,
				PrimaryContent = {
					new StackLayout () {
						Spacing = 0,
						Children = {
							App.Controls.PrimaryButton (Core.Resources.Labels.ShipToThisAddress)
								.Bind (Button.CommandProperty, "ShipToAddressCommand")
								.Bind (Button.CommandParameterProperty, "ShipToAddressCommand", address.Type, (view, parameter) => (AddressType) parameter),
							App.Controls.HorizontalSpacer ()
						}
					}
				}
			}.Bind (VisualElement.IsVisibleProperty, "SelectedAddressType", address, (value, parameter) => {
				var addressParam = parameter as Address;

				return addressParam != null && (AddressType) value == addressParam.Type;
			}));

			return stackLayout;
		}

		protected Layout <View> NewShippingAddress ()
		{
			Func<string, Label> generateSmallText = (text) => {
				var label = App.Controls.SecondaryContentLabel (text, 1, false);
				label.TextColor = App.Colors.Text;
				return label;
			};

			var stackLayout = new StackLayout () {
				Spacing = 0,
				Children = {
					new ListItemLayout () {
						// This overload has no parameter, so the icon is on only while
						// SelectedAddressType is exactly AddressType.New.
						PrimaryIcon = new Image ()
							.Bind (Image.SourceProperty, "SelectedAddressType", (value) => {
								var source = "icon_radiobutton_off.png";

								if ((AddressType) value == AddressType.New) {
									source = "icon_radiobutton_on.png";
								}

								return source;
							}),
						PrimaryIconSize = IconSize.Half,
						PrimaryContent = new List<View> {
							generateSmallText (Core.Resources.Labels.NewAddress + "..."),
						},
						PrimaryGestures = new List<IGestureRecognizer> {
							GestureRecognizerFactory.AnimatedTapAsync (async view => {
								ViewModel.SelectedAddressType = AddressType.New;
							}, true)
						}
					}
				}
			};

			// Show the address editor and the ship to this address button, when the new address is selected
			stackLayout.Children.Add (new ListItemLayout () {
				ForcePrimaryIconSpacing = true,
				PrimaryContent = {
					new StackLayout () {
						Spacing = 0,
						Children = {
							new AddressEditor (ViewModel.NewAddress, ViewModel.ShoppingContext),
							App.Controls.HorizontalSpacer (),
							App.Controls.PrimaryButton (Core.Resources.Labels.ShipToThisAddress)
								.Bind (Button.CommandProperty, "ShipToAddressCommand")
								.Bind (Button.CommandParameterProperty, "ShipToAddressCommand", AddressType.New, (view, parameter) => (AddressType) parameter),
							App.Controls.HorizontalSpacer ()
						}
					}
				}
			}.Bind (VisualElement.IsVisibleProperty, "SelectedAddressType", (value) => {
				return (AddressType) value == AddressType.New;
			}));

			return stackLayout;
		}

		protected override async void OnAuthenticatedAppearing()
		{
			base.OnAuthenticatedAppearing ();

			// Load addresses when the list is not generated
			if (ViewModel.Addresses.Count == 0) {
				await ViewModel.GetCustomerAddressesAsync ();
			}

			// BuildUI runs on every appearance, so the layout is rebuilt whenever the page
			// reappears.
			BuildUI ();
		}
	}
}
