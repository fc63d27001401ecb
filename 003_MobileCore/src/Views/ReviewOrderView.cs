/*
 * Builds the checkout review page as one scrollable column: a place-order button, order totals,
 * shipping address, ship method, payment method, the cart items with their subtotals, and a second
 * place-order button, with a busy overlay on top. The constructor subscribes to the view model's
 * ShipMethodsUpdated and ItemsUpdated events, and their handlers refill the ship method picker and
 * the item list that BuildUI creates, so they depend on BuildUI having run. Each time the page
 * appears, it rebuilds the UI, recalculates the order, then syncs the visible ship method text
 * with the picker. A picker selection writes the chosen ship method ID back to the view model and
 * recalculates the order when the ID differs.
 */
namespace Mobile.Core.Views
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    using Mobile.Core.Controls;
    using Mobile.Core.Converters;
    using Mobile.Core.Gestures;
    using Mobile.Core.Models;
    using Mobile.Core.Resources;
    using Mobile.Core.Settings;
    using Mobile.Core.ViewModels;

    using Xamarin.Forms;

    public class ReviewOrderView : AuthenticatedContentPage<ReviewOrderViewModel>
    {
        /// <summary>
        /// Visible text for the ship method row: the current method's description, a choose prompt,
        /// or a no-method message, because the picker itself is hidden.
        /// </summary>
        private Label ShipMethodsPickerMask;

        /// <summary>
        /// Hidden picker whose Items are filled in the same order as Order.ShipMethods, so its
        /// SelectedIndex is used directly as an index into that array.
        /// </summary>
        private Picker ShipMethodsPicker;

        /// <summary>
        /// Container for the cart item rows, emptied and refilled on every ItemsUpdated event.
        /// </summary>
        private StackLayout ItemListLayout;

        public ReviewOrderView()
            : base()
        {
            this.Title = Labels.Checkout;
            this.Padding = 0;
            this.BackgroundColor = Color.White;

            // Both handlers use ShipMethodsPicker and ItemListLayout, which are assigned only
            // inside BuildUI, so they rely on the page having been built first.
            this.ViewModel.ShipMethodsUpdated += OnShipMethodsUpdated;
            this.ViewModel.ItemsUpdated += OnItemsUpdated;
        }

        /// <summary>
        /// Runs on every appearing, so each call creates fresh controls, reassigns the three fields
        /// and replaces the page Content, and the children's add order is the top-to-bottom order
        /// on screen.
        /// </summary>
        protected void BuildUI()
        {
            var rootLayout = new RelativeLayout
                       {
                           HorizontalOptions = LayoutOptions.FillAndExpand,
                           VerticalOptions = LayoutOptions.FillAndExpand
                       };

            var scrollView = new ScrollView()
                                 {
                                     HorizontalOptions = LayoutOptions.FillAndExpand,
                                     VerticalOptions = LayoutOptions.FillAndExpand
                                 };

            var primaryLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            primaryLayout.Children.Add(this.Header());
            primaryLayout.Children.Add(this.OrderTotals());
            primaryLayout.Children.Add(App.Controls.Separator(0, App.Layouts.Margin/2));
            primaryLayout.Children.Add(this.ShippingAddress());
            primaryLayout.Children.Add(this.ShipMethod());
            primaryLayout.Children.Add(this.PaymentMethod());
            primaryLayout.Children.Add(App.Controls.Separator(App.Layouts.Margin/2, 0));
            primaryLayout.Children.Add(this.Items());
            primaryLayout.Children.Add(App.Controls.HorizontalSpacer());
            primaryLayout.Children.Add(this.Footer());

            scrollView.Content = primaryLayout;
            // The scroll view is pinned at the origin and sized to the full width and height of
            // the relative layout.
            rootLayout.Children.Add(scrollView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height));

            // Added after the scroll view so it is drawn over it at the same full size, and shown
            // only while the view model's IsBusy is true.
            var loadingLayout = new LoadingLayout().Bind(IsVisibleProperty, "IsBusy").Bind(IsEnabledProperty, "IsBusy");
            rootLayout.Children.Add(loadingLayout, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height));

            this.Content = rootLayout;
        }

        protected Layout<View> Header()
        {
            var primaryLayout = new StackLayout
                                     {
                                         BackgroundColor = Color.White,
                                         Orientation = StackOrientation.Vertical,
                                         HorizontalOptions = LayoutOptions.FillAndExpand,
                                         VerticalOptions = LayoutOptions.Fill,
                                         Padding = new Thickness(App.Layouts.Margin),
                                         Spacing = App.Layouts.Margin/2
                                     };

            // The label is upper-cased with invariant rules so the button text does not change
            // with the device culture; the button runs the view model command at the path
            // OnCheckoutClicked.
            var submitButton = App.Controls.PrimaryButton(Labels.PlaceOrder.ToUpperInvariant()).Bind(Button.CommandProperty, "OnCheckoutClicked");
            submitButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            primaryLayout.Children.Add(submitButton);

            return primaryLayout;
        }

        /// <summary>
        /// Builds the same place-order button as Header, so the order can be placed from either end
        /// of the long page.
        /// </summary>
        protected Layout<View> Footer()
        {
            var primaryLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(App.Layouts.Margin),
                Spacing = App.Layouts.Margin / 2
            };

            var submitButton = App.Controls.PrimaryButton(Labels.PlaceOrder.ToUpperInvariant()).Bind(Button.CommandProperty, "OnCheckoutClicked");
            submitButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            primaryLayout.Children.Add(submitButton);

            return primaryLayout;
        }

        protected Layout<View> OrderTotals()
        {
            var primaryLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = App.Layouts.Margin
            };

            // Builds a label/value row with the value right-aligned; a non-null converter takes
            // precedence and the format is then unused, e.g. the order total passes a null format
            // with CurrencySignConverter, while BV passes Labels.BVFormat with a null converter.
            Func<string, string, string, IValueConverter, DefinitionListLayout> generateMetric = (text, bindingPath, format, converter) =>
                                 {
                                     var itemView = new DefinitionListLayout { Label = { Text = text } };
                                     itemView.Label.HorizontalOptions = LayoutOptions.FillAndExpand;
                                     itemView.Value.HorizontalTextAlignment = TextAlignment.End;
                                     if (converter == null)
                                     {
                                         itemView.Value.Bind(Label.TextProperty, bindingPath, format);
                                     }
                                     else
                                     {
                                         itemView.Value.Bind(Label.TextProperty, bindingPath, converter);
                                     }

                                     return itemView;
                                 };

            // order totals
            primaryLayout.Children.Add(() =>
            {
                // The order total row is styled larger and bold, with its amount in the primary
                // colour, to stand out from the volume rows below it.
                var itemView = generateMetric.Invoke(Labels.OrderTotal, "Order.Total", null, new CurrencySignConverter());
                itemView.Label.FontSize = App.Fonts.Lead;
                itemView.Label.FontAttributes = FontAttributes.Bold;
                itemView.Label.TextColor = Color.Default;
                itemView.Value.FontSize = App.Fonts.Lead;
                itemView.Value.FontAttributes = FontAttributes.Bold;
                itemView.Value.TextColor = App.Colors.Primary;

                return itemView;
            });

            // BV
            primaryLayout.Children.Add(() =>
            {
                // Business volume is shown as a plain formatted number through Labels.BVFormat
                // rather than as currency.
                var itemView = generateMetric.Invoke(Labels.BV, "Order.BusinessVolumeTotal", Labels.BVFormat, null);
                itemView.Label.TextColor = Color.Default;
                itemView.Label.FontAttributes = FontAttributes.Bold;
                itemView.Value.TextColor = Color.Default;
                itemView.Value.FontAttributes = FontAttributes.Bold;

                return itemView;
            });

            // CV
            primaryLayout.Children.Add(() =>
            {
                // Commissionable volume uses the same bold, default-colour styling as the BV row,
                // formatted by Labels.CVFormat.
                var itemView = generateMetric.Invoke(Labels.CV, "Order.CommissionableVolumeTotal", Labels.CVFormat, null);
                itemView.Label.TextColor = Color.Default;
                itemView.Label.FontAttributes = FontAttributes.Bold;
                itemView.Value.TextColor = Color.Default;
                itemView.Value.FontAttributes = FontAttributes.Bold;

                return itemView;
            });

            return primaryLayout;
        }

        protected Layout<View> ShippingAddress()
        {
            var primaryLayout = new StackLayout { Spacing = 0 };

            Func<string, Label> generateTitle = title =>
            {
                return App.Controls.PrimaryContentLabel(title);
            };

            Func<string, Label> generateLabel = bindingPath =>
            {
                return App.Controls.SecondaryContentLabel().Bind(Label.TextProperty, bindingPath);
            };

            // Generate a list item
            primaryLayout.Children.Add(() =>
            {
                // Each address line is bound to a path under ShoppingContext.ShippingAddress; the
                // half-margin spacer separates the postal lines from email and phone, and tapping
                // the row pushes ChooseShippingAddressView.
                var listItem = new ListItemLayout
                {
                    PrimaryIcon = new Image
                    {
                        Source = "icon_home.png"
                    },
                    PrimaryContent = new List<View>
                    {
                        generateTitle.Invoke(Labels.ShippingAddress),
                        generateLabel.Invoke("ShoppingContext.ShippingAddress.FullName"),
                        generateLabel.Invoke("ShoppingContext.ShippingAddress.AddressDisplay"),
                        generateLabel.Invoke("ShoppingContext.ShippingAddress.CityStateZip"),
                        App.Controls.HorizontalSpacer(App.Layouts.Margin / 2),
                        generateLabel.Invoke("ShoppingContext.ShippingAddress.Email"),
                        generateLabel.Invoke("ShoppingContext.ShippingAddress.Phone")
                    },
                    PrimaryGestures = new List<IGestureRecognizer>
                    {
                        GestureRecognizerFactory.AnimatedTapAsync(
                            async (view) =>
                                await App.Navigation.PushAsync(new ChooseShippingAddressView()))
                    }
                };

                return listItem;
            });

            return primaryLayout;
        }

        /// <summary>
        /// Resolves the picker's SelectedIndex against Order.ShipMethods, shows the result in the
        /// mask label, and returns true only when a ship method was found; it is called from the
        /// picker events and from OnAuthenticatedAppearing with a null EventArgs.
        /// </summary>
        protected async Task<bool> UpdateShipMethodPicker(object sender, EventArgs e)
        {
            var picker = sender as Picker;
            // An index of -1 means nothing is selected; the mask then keeps its current text and
            // the method returns false.
            if (picker.SelectedIndex >= 0)
            {
                var noShipMethodAvailableText = string.Format("- {0} -", Labels.NoShipMethodAvailable);
                var order = this.ViewModel.Order;

                // Update the shipping totals display
                if (order == null)
                {
                    this.ShipMethodsPickerMask.Text = noShipMethodAvailableText;
                    return false;
                }

                // Guards an index that is past the end of the array, e.g. three ship methods and
                // SelectedIndex 3, by showing the no-method text instead of indexing out of range.
                if (order.ShipMethods.Length <= picker.SelectedIndex)
                {
                    this.ShipMethodsPickerMask.Text = noShipMethodAvailableText;
                    return false;
                }

                var shipMethod = order.ShipMethods[picker.SelectedIndex];
                this.ShipMethodsPickerMask.Text = shipMethod.ShipMethodDescription;

                // Update the view model if the shipping method has changed
                if (this.ViewModel.ShoppingContext.ShipMethodID != shipMethod.ShipMethodID)
                {
                    // Only a changed ID is written back and recalculated, so reselecting the
                    // current method, or a refresh that selects the same method again, starts no
                    // extra order calculation.
                    this.ViewModel.SetShipMethodID(shipMethod.ShipMethodID);
                    await this.ViewModel.CalculateOrderAsync();
                }

                return true;
            }

            return false;
        }

        protected Layout<View> ShipMethod()
        {
            var primaryLayout = new StackLayout { Spacing = 0 };

            Func<string, Label> generateTitle = title =>
            {
                return App.Controls.PrimaryContentLabel(title);
            };

            // Until a selection is resolved, the row shows a choose-ship-method prompt wrapped in
            // dashes.
            this.ShipMethodsPickerMask = App.Controls.SecondaryContentLabel(string.Format("- {0} -", Labels.ChooseShipMethod));
            this.ShipMethodsPicker = new Picker { IsVisible = false };
            // On iOS the selection is handled when the picker loses focus; on other platforms it
            // is handled on every SelectedIndexChanged, including changes made in code by
            // OnShipMethodsUpdated.
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.ShipMethodsPicker.Unfocused += async (object sender, FocusEventArgs e) => await this.UpdateShipMethodPicker(sender, e);
            }
            else
            {
                this.ShipMethodsPicker.SelectedIndexChanged += async (object sender, EventArgs e) => await this.UpdateShipMethodPicker(sender, e);
            }

            // Generate a list item
            primaryLayout.Children.Add(new ListItemLayout
            {
                PrimaryIcon = new Image
                {
                    Source = "icon_local_shipping.png"
                },
                PrimaryContent = new List<View>
                                                              {
                                                                  generateTitle.Invoke(Labels.ShipMethod),
                                                                  this.ShipMethodsPickerMask,
                                                                  this.ShipMethodsPicker
                                                              },
                PrimaryGestures = new List<IGestureRecognizer>
                                                                     {
                                                                         GestureRecognizerFactory.AnimatedTap(
                                                                             view =>
                                                                                         {
                                                                                             // Tapping the row opens the hidden picker by
                                                                                             // focusing it, posted to the main thread.
                                                                                             Device.BeginInvokeOnMainThread(() => this.ShipMethodsPicker.Focus());
                                                                                         })
                                                                     }
            });

            return primaryLayout;
        }

        protected Layout<View> PaymentMethod()
        {
            var primaryLayout = new StackLayout { Spacing = 0 };

            Func<string, Label> generateTitle = title =>
            {
                return App.Controls.PrimaryContentLabel(title);
            };

            Func<string, Label> generateLabel = (text) =>
            {
                return App.Controls.SecondaryContentLabel(text);
            };

            // Generate a list item
            primaryLayout.Children.Add(() =>
                {
                    // The payment text is read once through ToString when the row is built, not
                    // bound, so it reflects a change only when BuildUI runs again; tapping the row
                    // pushes ChoosePaymentMethodView.
                    return new ListItemLayout()
                    {
                        PrimaryIcon = new Image
                        {
                            Source = "icon_payment.png"
                        },
                        PrimaryContent = new List<View>
                        {
                            generateTitle.Invoke(Labels.PaymentMethod),
                            generateLabel.Invoke(this.ViewModel.ShoppingContext.PaymentMethod.ToString())
                        },
                        PrimaryGestures = new List<IGestureRecognizer>
                        {
                            GestureRecognizerFactory.AnimatedTapAsync(
                                async (view) =>
                                    await App.Navigation.PushAsync(new ChoosePaymentMethodView()))
                        }
                    };
                });

            return primaryLayout;
        }

        protected Layout<View> Items()
        {
            var primaryLayout = new StackLayout { Spacing = 0 };

            // All four subtotal rows share this helper, and each one shows its bound value as
            // currency through CurrencySignConverter.
            Func<string, string, DefinitionListLayout> generateMetric = (text, bindingPath) =>
            {
                var itemView = new DefinitionListLayout { Label = { Text = text } };
                itemView.Label.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemView.Value.HorizontalTextAlignment = TextAlignment.End;
                itemView.Value.Bind(Label.TextProperty, bindingPath, new CurrencySignConverter());

                return itemView;
            };

            // Heading
            primaryLayout.Children.Add(App.Controls.Subheader(Labels.Items));

            // Item List
            this.ItemListLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Spacing = 0 };
            // Stored in a field so OnItemsUpdated can replace the rows later without rebuilding
            // the rest of the page.
            primaryLayout.Children.Add(this.ItemListLayout);
            primaryLayout.Children.Add(App.Controls.HorizontalSpacer(App.Layouts.Margin / 2));

            // The subtotals get a horizontal margin and no vertical padding, so they line up under
            // the item rows.
            var primaryMetricsLayout = new StackLayout { Spacing = 0, Padding = new Thickness(App.Layouts.Margin, 0) };

            // Items Total
            primaryMetricsLayout.Children.Add(() =>
            {
                // The subtotals appear in this order: item subtotal, shipping, tax, then order
                // total, which is the same value shown at the top of the page.
                return generateMetric.Invoke(Labels.Items, "Order.SubTotal");
            });

            // Shipping Total
            primaryMetricsLayout.Children.Add(() =>
            {
                return generateMetric.Invoke(Labels.ShippingTotal, "Order.ShippingTotal");
            });

            // Tax Total
            primaryMetricsLayout.Children.Add(() =>
            {
                return generateMetric.Invoke(Labels.TaxTotal, "Order.TaxTotal");
            });

            // Order Total
            primaryMetricsLayout.Children.Add(() =>
            {
                return generateMetric.Invoke(Labels.OrderTotal, "Order.Total");
            });

            primaryLayout.Children.Add(primaryMetricsLayout);

            return primaryLayout;
        }

        /// <summary>
        /// Builds one cart row from values read at build time; ClassId holds the item ID as text to
        /// identify the row.
        /// </summary>
        protected Layout<View> Item(CartItemViewModel item)
        {
            var primaryLayout = new StackLayout
            {
                ClassId = item.ID.ToString(),
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
                Spacing = 0
            };

            primaryLayout.Children.Add(() =>
            {
                // Only a well-formed absolute URL is loaded remotely; a relative path, an empty
                // string or null falls back to the bundled missing-image icon.
                var image = new Image()
                {
                    Source = Uri.IsWellFormedUriString(item.ImageUrl, UriKind.Absolute)
                        ? ImageSource.FromUri(new Uri(item.ImageUrl))
                        : ImageSource.FromFile("icon_missingimage.png")
                };

                var descriptionLabel = App.Controls.MultilineLabel(item.ItemDescription);
                // The price is formatted as currency in the market's culture, but the volume uses
                // N0 in the current culture, with group separators and no decimals, e.g. 1234
                // shows as "1,234" under en-US.
                var priceLabel = App.Controls.SecondaryContentLabel(string.Format(
                                                                      "{0} ({1:N0} {2})",
                                                                      item.Price.ToString("c", new CultureInfo(App.Identity.Market.CultureCode)),
                                                                      item.BusinessVolume,
                                                                      Labels.BV));
                // The quantity text comes entirely from the localized format
                // Labels.ItemQuantityFormat.
                var quantityLabel = App.Controls.SecondaryContentLabel(string.Format(Labels.ItemQuantityFormat, item.Quantity));
                return new ListItemLayout()
                {
                    PrimaryIcon = image,
                    PrimaryContent = new List<View>
                    {
                        descriptionLabel,
                        priceLabel,
                        quantityLabel
                    }
                };
            });

            return primaryLayout;
        }

        /// <summary>
        /// The page is rebuilt before the calculation so the handlers fired during it have controls
        /// to fill; this method is async void, so its caller does not wait for it.
        /// </summary>
        protected async override void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();
            this.BuildUI();

            // Get totals
            await this.ViewModel.CalculateOrderAsync();
            // After a data error the ship method sync is skipped, and the row keeps the choose
            // prompt from the fresh build.
            if (this.ViewModel.IsDataError)
            {
                return;
            }

            // Update ship method UI
            await this.UpdateShipMethodPicker(this.ShipMethodsPicker, null);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so navigation back is blocked while the view
            // model is busy; otherwise the base behaviour decides.
            return this.ViewModel.IsBusy || base.OnBackButtonPressed();
        }

        /// <summary>
        /// Rebuilds the picker items from the order's ship methods and selects the one matching
        /// selectedShipMethodID; an empty list returns early and leaves the old items in place.
        /// </summary>
        protected void OnShipMethodsUpdated(object sender, int selectedShipMethodID)
        {
            var viewModel = sender as ReviewOrderViewModel;
            if (viewModel.Order.ShipMethods.Length == 0)
            {
                return;
            }

            // Defaults to the first method when no ID matches, e.g. IDs [4, 7, 9] with 7 selected
            // gives index 1, while 5 gives index 0.
            var selectedIndex = 0;
            this.ShipMethodsPicker.Items.Clear();
            for (var i = 0; i < viewModel.Order.ShipMethods.Length; i++)
            {
                var shipMethod = viewModel.Order.ShipMethods[i];
                if (shipMethod.ShipMethodID == selectedShipMethodID)
                {
                    selectedIndex = i;
                }

                this.ShipMethodsPicker.Items.Add(shipMethod.ShipMethodDescription);
            }

            // On platforms that listen to SelectedIndexChanged, assigning a different index here
            // runs UpdateShipMethodPicker, which updates the mask and may write the ID back.
            this.ShipMethodsPicker.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Replaces the whole item list each time instead of updating rows in place.
        /// </summary>
        protected void OnItemsUpdated(object sender, List<CartItemViewModel> items)
        {
            this.ItemListLayout.Children.Clear();

            // no items, so create a placeholder
            if (items.Count == 0)
            {
                // An empty cart shows one centred placeholder label instead of rows, and the
                // method stops there.
                this.ItemListLayout.Children.Add(() =>
                                                     {
                                                         var emptyLabel =
                                                             App.Controls.SecondaryContentLabel(
                                                                 string.Format(
                                                                     "- {0} -",
                                                                     Labels.CartIsEmpty));
                                                         emptyLabel.HorizontalTextAlignment = TextAlignment.Center;
                                                         emptyLabel.HorizontalOptions = LayoutOptions.FillAndExpand;

                                                         return emptyLabel;
                                                     });

                return;
            }

            // create list items
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Separators go only between rows, never before the first, so three items produce
                // five children: item, separator, item, separator, item.
                if (i > 0)
                {
                    this.ItemListLayout.Children.Add(App.Controls.ListItemSeparator());
                }

                this.ItemListLayout.Children.Add(this.Item(item));
            }
        }
    }
}
