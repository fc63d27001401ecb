/*
 * Lets a signed-in user pick a shipping address. The page shows a loading placeholder until it
 * appears, fetches the customer's addresses if none were passed in, and then builds a scrolling
 * form. The form has contact-detail entries, one radio-style row per saved address and a final
 * "new address" row. ViewModel.SelectedAddressType is the single selection state: tapping a row
 * sets it, and each row's icon and its ship button's visibility are bindings converted from it.
 * The ship buttons call ShipToAddressCommand with their row's address type as the parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using Mobile.Core.Controls;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Views
{
    public class ChooseShippingAddressView : AuthenticatedContentPage<ChooseShippingAddressViewModel>
    {
        /// <summary>
        /// Every other constructor chains here first, so the title, padding and loading placeholder
        /// are set before they touch ViewModel. The placeholder stays until BuildUI replaces
        /// Content.
        /// </summary>
        public ChooseShippingAddressView()
        {
            // Setup the page
            Title = Core.Resources.Labels.ShippingAddress;
            Padding = 0;
            BackgroundColor = Color.White;

            Content = new LoadingLayout();
        }

        public ChooseShippingAddressView(Models.AddressType selectedAddressType)
            : this()
        {
            ViewModel.SelectedAddressType = selectedAddressType;
        }

        public ChooseShippingAddressView(IEnumerable<Models.Address> addresses)
            : this()
        {
            // ToList copies the sequence into the list that BuildUI indexes. A non-empty list also
            // makes OnAuthenticatedAppearing skip the address fetch, and a null sequence makes
            // ToList throw.
            ViewModel.Addresses = addresses.ToList();
        }

        public ChooseShippingAddressView(IEnumerable<Models.Address> addresses, Models.AddressType selectedAddressType)
            : this()
        {
            ViewModel.SelectedAddressType = selectedAddressType;
            ViewModel.Addresses = addresses.ToList();
        }

        /// <summary>
        /// Replaces Content with a freshly built tree on each call. It reads ViewModel.Addresses,
        /// so it must run after any fetch has finished.
        /// </summary>
        protected void BuildUI()
        {
            var scrollView = new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var mainStackLayout = new StackLayout()
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Customer Contact Info

            mainStackLayout.Children.Add(new ListItemLayout()
            {
                PrimaryIcon = new Image() { Source = "icon_user.png" },

                PrimaryContent = new List<View>
                {
                    new StackLayout
                    {
                        // First and last name sit side by side. Like the email and phone entries
                        // below, they bind to fields of ShoppingContext.ShippingAddress rather
                        // than to any entry in Addresses.
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = App.Layouts.Margin / 2,
                        Children =
                        {
                            App.Controls.Entry(Core.Resources.Labels.FirstName).Bind(FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.FirstName").With(v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
                            App.Controls.Entry(Core.Resources.Labels.LastName).Bind(FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.LastName").With(v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
                        }
                    },

                    App.Controls.HorizontalSpacer(App.Layouts.Margin / 2),
                    App.Controls.EmailEntry().Bind(FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.Email").With(v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
                    App.Controls.HorizontalSpacer(App.Layouts.Margin / 2),
                    App.Controls.PhoneEntry().Bind(FloatLabelEntry.TextProperty, "ShoppingContext.ShippingAddress.Phone").With(v => v.HorizontalOptions = LayoutOptions.FillAndExpand),
                }
            });

            mainStackLayout.Children.Add(App.Controls.Separator(App.Layouts.Margin / 2));

            // Shipping Address(es)
            mainStackLayout.Children.Add(App.Controls.Subheader(Core.Resources.Labels.ShippingAddress));

            // A separator goes before every address except the first. Three addresses give
            // address, separator, address, separator, address. The separator and new-address row
            // after the loop are always added, so with no addresses the list shows only the
            // new-address option.
            for (var i = 0; i < ViewModel.Addresses.Count; i++)
            {
                if (i > 0)
                {
                    // Add a separators
                    mainStackLayout.Children.Add(App.Controls.ListItemSeparator());
                }

                mainStackLayout.Children.Add(ShippingAddress(ViewModel.Addresses[i]));
            }

            // add a separator before the new address
            mainStackLayout.Children.Add(App.Controls.ListItemSeparator());

            mainStackLayout.Children.Add(NewShippingAddress());

            scrollView.Content = mainStackLayout;

            Content = scrollView;
        }

        /// <summary>
        /// Builds two stacked rows for one saved address. The first is a tappable summary that sets
        /// SelectedAddressType to address.Type. The second holds the ship button and is shown only
        /// while that type is selected.
        /// </summary>
        protected Layout<View> ShippingAddress(Models.Address address)
        {
            StackLayout layout = new StackLayout()
            {
                Spacing = 0
            };

            // Shared factory for the summary lines, applying the normal text colour over the
            // secondary-label style.
            Func<string, Label> generateSmallText = (text) => App.Controls.SecondaryContentLabel(text).With(c => { c.TextColor = App.Colors.Text; });

            layout.Children.Add(new ListItemLayout()
            {
                PrimaryIcon = new Image()
                                    .Bind(Image.SourceProperty, "SelectedAddressType", parameter: address, convert: (value, parameter) =>
                        {
                            // The default icon is off; the converter turns it on only when the
                            // bound SelectedAddressType equals this row's type.
                            var result = "icon_radiobutton_off.png";

                            var addressParam = parameter as Models.Address;
                            // Rows are matched by Type, not by identity, so two saved addresses
                            // with the same Type would both show as selected.
                            if (addressParam != null && (Mobile.Core.Models.AddressType)value == addressParam.Type )
                            {
                                // set the icon to "on"
                                result = "icon_radiobutton_on.png";
                            }

                            return result;
                        }),

                PrimaryIconSize = IconSize.Half,

                PrimaryContent = new List<View>
                            {
                                generateSmallText(ViewModel.ShoppingContext.ShippingAddress.FullName),
                                generateSmallText(address.AddressDisplay),
                                generateSmallText(address.CityStateZip),
                                generateSmallText(address.Country),
                            },

                PrimaryGestures = new List<IGestureRecognizer>
                            {
                                Gestures.GestureRecognizerFactory.AnimatedTapAsync(async (view) =>
                                {
                                    // set the selected address to this one
                                    ViewModel.SelectedAddressType = address.Type;
                                })
                            }
            });


            // The CommandParameter converter ignores the bound value and returns the captured
            // address.Type. The command therefore always receives this row's type, whatever
            // ShipToAddressCommand itself holds.
            layout.Children.Add(new ListItemLayout()
            {
                ForcePrimaryIconSpacing = true,
                PrimaryContent = new List<View>
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            App.Controls.PrimaryButton(Core.Resources.Labels.ShipToThisAddress)
                                            .Bind(Button.CommandProperty, "ShipToAddressCommand")
                                            .Bind(Button.CommandParameterProperty, "ShipToAddressCommand",
                                                parameter: address.Type,
                                                convert: (view, parameter) => (Models.AddressType)parameter),
                            App.Controls.HorizontalSpacer()
                        }
                    }
                }
            }.Bind(VisualElement.IsVisibleProperty, "SelectedAddressType", parameter: address, convert: (value, parameter) =>
                {
                    var addressParam = parameter as Models.Address;
                    // Hides the row when the parameter is not an Address or the selected type
                    // differs.
                    return addressParam != null && ((Mobile.Core.Models.AddressType)value == addressParam.Type );
                }));

            return layout;
        }

        /// <summary>
        /// Same two-row shape as ShippingAddress, but keyed to AddressType.New. The hidden row
        /// holds an AddressEditor on ViewModel.NewAddress above its ship button.
        /// </summary>
        protected Layout<View> NewShippingAddress()
        {
            StackLayout layout = new StackLayout()
            {
                Spacing = 0
            };

            // Same label factory as in ShippingAddress; the single line shows the new-address
            // label followed by an ellipsis.
            Func<string, Label> generateSmallText = (text) => App.Controls.SecondaryContentLabel(text).With(c => { c.TextColor = App.Colors.Text; });

            layout.Children.Add(new ListItemLayout()
            {
                PrimaryIcon = new Image()
                    .Bind(Image.SourceProperty, "SelectedAddressType", convert: (value) =>
                {
                    var result = "icon_radiobutton_off.png";

                    // No parameter is needed here because the row always compares against
                    // AddressType.New.
                    if ((Mobile.Core.Models.AddressType)value == Mobile.Core.Models.AddressType.New)
                    {
                        // set the icon to "on"
                        result = "icon_radiobutton_on.png";
                    }

                    return result;
                }),

                PrimaryIconSize = IconSize.Half,

                PrimaryContent = new List<View>
                {
                    generateSmallText(Core.Resources.Labels.NewAddress + "..."),
                },

                PrimaryGestures = new List<IGestureRecognizer>
                {
                    Gestures.GestureRecognizerFactory.AnimatedTapAsync(async (view) =>
                    {
                        // Selecting New makes the visibility binding below reveal the editor and
                        // its button.
                        ViewModel.SelectedAddressType = Mobile.Core.Models.AddressType.New;
                    })
                }
            });

            layout.Children.Add(new ListItemLayout()
            {
                ForcePrimaryIconSpacing = true,
                PrimaryContent = new List<View>
                {
                    new StackLayout
                    {
                        // The editor gets both the new address and the shopping context. The
                        // button passes AddressType.New through the same parameter converter as
                        // the saved rows.
                        Spacing = 0,
                        Children =
                        {
                            new AddressEditor(ViewModel.NewAddress, ViewModel.ShoppingContext),
                            App.Controls.HorizontalSpacer(),
                            App.Controls.PrimaryButton(Core.Resources.Labels.ShipToThisAddress)
                                            .Bind(Button.CommandProperty, "ShipToAddressCommand")
                                            .Bind(Button.CommandParameterProperty, "ShipToAddressCommand",
                                                parameter: Models.AddressType.New,
                                                convert: (view, parameter) => (Models.AddressType)parameter),

                            App.Controls.HorizontalSpacer()

                        }
                    }
                }
            }.Bind(VisualElement.IsVisibleProperty, "SelectedAddressType", convert: (value) =>
                {
                    // Shown only while New is selected, so at most one of the new-address row and
                    // any saved row's button area is open, unless several saved addresses share a
                    // Type.
                    return ((Mobile.Core.Models.AddressType)value == Mobile.Core.Models.AddressType.New);
                }));

            return layout;
        }

        /// <summary>
        /// Runs on every authenticated appearance, so the form is rebuilt each time. The fetch is
        /// awaited before BuildUI so the loop sees the loaded list.
        /// </summary>
        protected async override void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();

            // Fetches only when no addresses were supplied or loaded earlier. If the list is still
            // empty afterwards, the page is built with just the new-address option.
            if (ViewModel.Addresses.Count == 0)
            {
                await ViewModel.GetCustomerAddressesAsync();
            }

            BuildUI();
        }
    }
}
