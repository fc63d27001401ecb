/*
 * Shows the signed-in user's shopping cart: a header with the item count, subtotal and a checkout
 * button, above a scrollable list of item cards. OnInitializing loads the cart through the view
 * model and builds the page only when that load reports no data error. OnInitializingSuccessAsync
 * calls Header and ItemList, and ItemList calls Item once per cart item. The item list is kept in
 * ItemListLayout so that each card's delete handler can later find and remove its own card.
 * Quantity and delete actions go back to the view model, and the header's bindings refresh from
 * its CartItemsCount and CartItemsSubtotal.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Mobile.Core.Controls;
using Mobile.Core.Gestures;
using Mobile.Core.Converters;
using Mobile.Core.ViewModels;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    public class CartView : AuthenticatedContentPage<CartViewModel>
    {
        // Controls
        StackLayout itemListLayout;
        private StackLayout ItemListLayout
        {
            get { return itemListLayout; }
            set
            {
                // Equals compares references here, so reassigning the same layout instance raises
                // no change notification.
                if (Equals(itemListLayout, value))
                    return;

                itemListLayout = value;
                OnPropertyChanged(nameof(ItemListLayout));
            }
        }

        RelativeLayout rootLayout;
        private RelativeLayout RootLayout
        {
            get { return rootLayout; }
            set
            {
                if (Equals(rootLayout, value))
                    return;

                rootLayout = value;
                OnPropertyChanged(nameof(RootLayout));
            }
        }

        /// <summary>
        /// The cart is not loaded yet at this point; the content is built later by OnInitializing.
        /// </summary>
        public CartView()
        {
            Title = Labels.YourCart;
        }

        /// <summary>
        /// This is async void, so no caller can observe its exceptions; the catch block is the only
        /// place a failed load or layout build is reported.
        /// </summary>
        protected async override void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                await this.ViewModel.GetCartAsync();

                // When the view model reports a data error, the page is left without built content
                // rather than showing an empty cart.
                if (this.ViewModel.IsDataError)
                    return;

                await OnInitializingSuccessAsync();
            }
            catch (Exception ex)
            {
                this.OnInitializingError(ex);
            }
        }

        /// <summary>
        /// The header is pinned to the top at full width, and the scrolling body fills the
        /// remaining height below it. For example, with a page height of 700 and a header height of
        /// 150, the body starts at y = 150 and is 550 tall.
        /// </summary>
        protected async override Task OnInitializingSuccessAsync()
        {
            // Build layout
            RootLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            // Section: Header, which indicates the existence of the cart items list below
            var headerBar = this.Header();
            // Later constraints read this view's X, Width and Height, so it has to be added before
            // the views that refer to it.
            RootLayout.Children.Add(headerBar,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(
                    (parent) => parent.Width));

            // Section: Cart items list
            var bodyXLayout = new StackLayout
            {
                IsClippedToBounds = true,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                // Workaround for a Xamarin.Forms bug that causes ScrollView to resize
                // to its contents as opposed to the size we constrain it to by default.
                Spacing = 0,
            };
            // ItemList() runs here, which assigns ItemListLayout as a side effect before the page
            // content is set.
            var bodyXLayoutScrollView = new ScrollView
            {
                IsClippedToBounds = true,
                BackgroundColor = Color.FromHex("#EEEEEE"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = this.ItemList(),
            };
            bodyXLayout.Children.Add(bodyXLayoutScrollView);
            RootLayout.Children.Add(bodyXLayout,
                xConstraint: Constraint.RelativeToView(
                    headerBar,
                    (parent, sibling) => sibling.X),
                yConstraint: Constraint.RelativeToView(
                    headerBar,
                    (parent, sibling) => sibling.Height),
                widthConstraint: Constraint.RelativeToParent(
                    (parent) => parent.Width),
                heightConstraint: Constraint.RelativeToView(
                    headerBar,
                    (parent, sibling) => parent.Height - sibling.Height));

            // Added after the body, so it is drawn over the top 8 units of the list. It starts at
            // the body's origin and matches the header's width.
            var horizontalGradient = new HorizontalGradient
            {
                Orientation = HorizontalGradientOrientation.Down,
            };
            RootLayout.Children.Add(
                horizontalGradient,
                xConstraint: Constraint.RelativeToView(
                    bodyXLayout,
                    (parent, sibling) => sibling.X),
                yConstraint: Constraint.RelativeToView(
                    bodyXLayout,
                    (parent, sibling) => sibling.Y),
                widthConstraint: Constraint.RelativeToView(
                    headerBar,
                    (parent, sibling) => sibling.Width),
                heightConstraint: Constraint.Constant(8));

            Content = RootLayout;
        }

        /// <summary>
        /// Builds a white, two-row panel: a summary line followed by the checkout button. Every
        /// binding here resolves against the page's view model.
        /// </summary>
        protected Layout<View> Header()
        {
            var headerXLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                // Workaround for a Xamarin.Forms bug that causes ScrollView to resize
                // to its contents as opposed to the size we constrain it to by default.
                Spacing = 0,
            };

            // Supporting grid for content structure
            var headerSupportingXLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(App.Layouts.Margin),
                Spacing = App.Layouts.Margin / 2,
            };
            headerXLayout.Children.Add(headerSupportingXLayout);

            // Section: Summary of what's in the cart
            var cartDescriptionXLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = App.Layouts.Margin / 4,
            };
            var itemsCountXLabel = App.Controls.PrimaryContentLabel();
            itemsCountXLabel.HorizontalOptions = LayoutOptions.Fill;
            // Example: a CartItemsCount of 1 picks Labels.Item and 3 picks Labels.Items, each
            // lowercased, and both are passed with the count to Labels.CartSummaryFormat. The cast
            // assumes the bound value is a boxed int.
            itemsCountXLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = nameof(this.ViewModel.CartItemsCount),
                Converter = new ValueConverter<String>((object value) =>
                {
                    var format = Labels.CartSummaryFormat;
                    var itemCount = (int)value;
                    var itemOrItems = (itemCount == 1) 
                        ? Labels.Item.ToLowerInvariant()
                        : Labels.Items.ToLowerInvariant();

                    return String.Format(format, itemCount, itemOrItems);
                }),
            });
            cartDescriptionXLayout.Children.Add(itemsCountXLabel);
            var cartSubtotalXLabel = App.Controls.PrimaryContentLabel();
            cartSubtotalXLabel.HorizontalOptions = LayoutOptions.Fill;
            cartSubtotalXLabel.FontAttributes = FontAttributes.Bold;
            cartSubtotalXLabel.TextColor = App.Colors.Primary;
            cartSubtotalXLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = nameof(this.ViewModel.CartItemsSubtotal),
                Converter = new CurrencySignConverter(),
            });
            cartDescriptionXLayout.Children.Add(cartSubtotalXLabel);
            headerSupportingXLayout.Children.Add(cartDescriptionXLayout);

            // Section: Submission button to complete order
            var submitButton = App.Controls.PrimaryButton();
            submitButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            // All three bindings here derive from CartItemsCount. At 0 the button is disabled,
            // drawn at half opacity and shows the empty-cart text. At 2 it is enabled, fully
            // opaque and shows the checkout text. Both texts are uppercased.
            submitButton.Bind(VisualElement.IsEnabledProperty, nameof(this.ViewModel.CartItemsCount), (object value) =>
            {
                return (int)value > 0;
            });
            submitButton.Bind(VisualElement.OpacityProperty, nameof(this.ViewModel.CartItemsCount), (object value) =>
            {
                return (int)value > 0 ? 1.0 : 0.5;
            });
            submitButton.Bind(Button.TextProperty, nameof(this.ViewModel.CartItemsCount), (object value) =>
            {
                return (((int)value > 0) ? Labels.ProceedToCheckout : Labels.CartIsEmpty).ToUpperInvariant();
                    
            });
            // Every click pushes a new ReviewOrderView instance onto the navigation stack.
            submitButton.Clicked += async (object sender, EventArgs e) =>
            {
                await App.Navigation.PushAsync(new ReviewOrderView());
            };
            headerSupportingXLayout.Children.Add(submitButton);

            return headerXLayout;
        }

        /// <summary>
        /// Creates one card per entry in ViewModel.Items, in that order, from a one-time snapshot.
        /// Cards added to the view model later are not reflected here. An empty cart produces an
        /// empty padded layout.
        /// </summary>
        protected Layout<View> ItemList()
        {
            ItemListLayout = new StackLayout
            {
                IsClippedToBounds = true,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(
                    App.Layouts.Margin,
                    App.Layouts.Margin),
                Spacing = App.Layouts.Margin / 2,
            };

            foreach (var item in ViewModel.Items)
                ItemListLayout.Children.Add(this.Item(item));
            
            return ItemListLayout;
        }

        /// <summary>
        /// Builds one cart card. Its controls bind directly to the CartItemViewModel, while
        /// quantity changes and removal are delegated to the page's view model through the item's
        /// ID.
        /// </summary>
        protected Layout<View> Item(CartItemViewModel item)
        {
            // ClassId carries the item ID as a string, and the delete handler uses it to find this
            // card inside ItemListLayout.
            var itemXLayout = new RelativeLayout
            {
                ClassId = item.ID.ToString(),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Base layout
            var itemSupportingXLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0),
                Spacing = App.Layouts.Margin / 2,
            };

            // Supporting items
            var image = new Image
            {
                Source = (Uri.IsWellFormedUriString(item.ImageUrl, UriKind.Absolute))
                    ? ImageSource.FromUri(new Uri(item.ImageUrl))
                    : ImageSource.FromFile("icon_missingimage.png"),
            };

            var itemDescriptionXLabel = App.Controls.MultilineLabel(item.ItemDescription);
            // The price is formatted as currency in the signed-in market's culture. The business
            // volume uses N0, so it is grouped with no decimals in the current culture. For
            // example, 1234 becomes "1,234".
            var itemPriceXLabel = App.Controls.SecondaryContentLabel(String.Format("{0} ({1:N0} {2})",
                item.Price.ToString("c", new CultureInfo(App.Identity.Market.CultureCode)),
                item.BusinessVolume,
                Labels.BV));
            var supportingXLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(
                    App.Layouts.Margin,
                    0,
                    App.Layouts.Margin,
                    App.Layouts.Margin),
                Spacing = App.Layouts.Margin,
            };
            // The picker itself stays hidden; the quantity button below opens it by giving it
            // focus.
            var quantityPicker = App.Controls.ItemQuantityPicker(1, 30, 1, "N0");
            quantityPicker.IsVisible = false;
            // The binding context is set to the row item, so the "Quantity" path resolves against
            // the CartItemViewModel instead of the page's view model.
            quantityPicker.BindingContext = item;
            quantityPicker.SetBinding(ListPicker.SelectedValueProperty, "Quantity");
            // Fires after the two-way-bound selection has changed, so the view model is asked to
            // apply the item's new quantity by ID.
            quantityPicker.SelectedIndexChanged += async (object sender, EventArgs e) =>
            {
                await ViewModel.UpdateItemQuantityAsync(item.ID);
            };
            supportingXLayout.Children.Add(quantityPicker);
            // Text is bound to the item's Quantity through Labels.ItemQuantityFormat, so it
            // follows picker changes once the binding context below is set.
            var quantityButton = App.Controls.TinySecondaryButton(Labels.Delete).Bind(Button.TextProperty, "Quantity", (object value) =>
            {
                return String.Format(Labels.ItemQuantityFormat, value);
            });
            quantityButton.BindingContext = item;
            quantityButton.Clicked += (object sender, EventArgs e) =>
            {
                quantityPicker.Focus();
            };
            supportingXLayout.Children.Add(quantityButton);
            var deleteButton = App.Controls.TinySecondaryButton(Labels.Delete);
            // The view model removes the item first; only after that call completes does the card
            // animate out and get removed from the list.
            deleteButton.Clicked += async (object sender, EventArgs e) =>
            {
                await ViewModel.RemoveItemFromCartAsync(item.ID);
                var itemView = this.ItemListLayout.Children.FirstOrDefault(c => c.ClassId == item.ID.ToString());

                if (itemView != null)
                {
                    // The scale animation is not awaited, so it runs alongside the fade. Both last
                    // 500 ms, so the card shrinks to half size while it fades out.
                    itemView.ScaleTo(0.5, 500, Easing.CubicOut);
                    await itemView.FadeTo(0.0, 500, Easing.CubicOut);

                    // ForceLayout makes the remaining cards reflow to close the gap left by the
                    // removed card. If no card matches the ClassId, the list is left unchanged.
                    ItemListLayout.Children.Remove(itemView);
                    ItemListLayout.ForceLayout();
                }
            };
            supportingXLayout.Children.Add(deleteButton);

            // The tap gesture targets the page view model's ViewProductCommand and passes ItemID,
            // not the ID that quantity and delete use.
            var itemLayout = new ListItemLayout
            {
                PrimaryIcon = image,
                PrimaryContent = new List<View>
                {
                    itemDescriptionXLabel,
                    itemPriceXLabel,
                },
                PrimaryGestures = new List<IGestureRecognizer>
                {
                    GestureRecognizerFactory.TapCommand(nameof(CartViewModel.ViewProductCommand), item.ItemID),
                },
            };
            itemSupportingXLayout.Children.Add(itemLayout);
            itemSupportingXLayout.Children.Add(supportingXLayout);
            itemXLayout.Children.Add(itemSupportingXLayout,
                xConstraint: Constraint.Constant(0),
                yConstraint: Constraint.Constant(0),
                widthConstraint: Constraint.RelativeToParent(
                    (parent) => parent.Width));

            // Section: Card view to draw a shadow mask over
            var cardView = new CardView();
            // The card view copies the content stack's position and size, so it always covers
            // exactly the same area.
            itemXLayout.Children.Add(cardView,
                xConstraint: Constraint.RelativeToView(itemSupportingXLayout, (parent, sibling) => sibling.X),
                yConstraint: Constraint.RelativeToView(itemSupportingXLayout, (parent, sibling) => sibling.Y),
                widthConstraint: Constraint.RelativeToView(itemSupportingXLayout, (parent, sibling) => sibling.Width),
                heightConstraint: Constraint.RelativeToView(itemSupportingXLayout, (parent, sibling) => sibling.Height));
            // Added last but then lowered to the bottom of the z-order, so it is drawn behind the
            // item content as its backing.
            itemXLayout.LowerChild(cardView);

            return itemXLayout;
        }
    }
}
