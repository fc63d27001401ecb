/*
 * Shows one item's details, with a parallax header image and an add-to-cart button. The
 * constructor stores the ID and shows a loading layout. OnInitializing fetches the item and,
 * unless the view model reports a data error, RenderUI replaces the content. Text and the image
 * come from bindings on paths under Item. The background image sits behind a scroll view whose
 * first child is a transparent placeholder of the same height, so the content starts below the
 * image, and scrolling shifts and fades the image. Two cart buttons share one spot and swap
 * through a short animation after each tap.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Mobile.Core.Models;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Mobile.Core.Resources;
using Mobile.Core.Converters;

namespace Mobile.Core.Views
{
	public class ItemView : AuthenticatedContentPage<ItemViewModel>
	{
		public ItemView(int itemID)
		{
			ViewModel.ItemID = itemID;

			// A binding rather than a direct read, because Item is fetched only later in
			// OnInitializing.
			SetBinding(TitleProperty, new Binding("Item.ItemDescription", BindingMode.Default, null, null));
			Content = new LoadingLayout ();
		}

		protected async override void OnInitializing()
		{
			base.OnInitializing();

			try {
				await ViewModel.GetItemAsync();
					
				if (ViewModel.IsDataError) {
					return;
				}

				await OnInitializingSuccessAsync();
			} catch(Exception ex) {
				this.OnInitializingError(ex);
			}
		}

		protected async override Task OnInitializingSuccessAsync()
		{
			// The base step runs before the page content is replaced.
			await base.OnInitializingSuccessAsync();
			RenderUI();
		}

		protected void RenderUI()
		{
			var relativeLayout = new RelativeLayout {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Stored in a field so the scroll handler can move and fade it later.
			BackgroundImage = App.Controls.BackgroundImage();
			BackgroundImage.SetBinding(Image.SourceProperty, new Binding {
				Path = "Item.ImageUrl",
				Converter = new ValueConverter<ImageSource>((value) => {
					string imageUrl = value as string;
					if (Uri.IsWellFormedUriString(imageUrl, UriKind.Absolute)) {
						return ImageSource.FromUri(new Uri(imageUrl));
					} else {
						return ImageSource.FromFile("icon_missingimage.png");
					}
				})
			});

			BackgroundImage.SetBinding(Image.IsVisibleProperty, new Binding {
				Path = "Item.ImageUrl",
				Converter = new ValueConverter<bool>((value) => {
					return !String.IsNullOrEmpty(value as string);
				})
			});

			relativeLayout.Children.Add(
				BackgroundImage,
				Constraint.Constant (0),
				Constraint.Constant (0),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
				Constraint.RelativeToParent ((parent) => {
					// Half the width, capped at 400: a width of 600 gives 300 and a width of 1000
					// gives 400. This must match the placeholder height in ItemImage, or the
					// content will not line up with the image.
					return (parent.Width / 2 <= 400 ? parent.Width / 2 : 400);
				})
			);

			var scrollView = new ScrollView {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};

			scrollView.Scrolled += (object sender, ScrolledEventArgs args) => {
				// Check to see if the background image still exists (could've been slow background refreshing image)
				if (BackgroundImage == null) {
					return;
				}

				// Handle item image scrolling
				BackgroundImage.TranslationY = -(args.ScrollY / 2);

				double height = BackgroundImage.Height;
				// Past the image height the opacity is left at its last value, so it reaches zero
				// only if a scroll event lands at or near that height.
				if (args.ScrollY > height) {
					return;
				}

				// With a height of 300 and a ScrollY of 150, opacity is 0.5. Negative overscroll
				// clamps to 0, which keeps the image fully opaque.
				double opacity = args.ScrollY / height;
				if (opacity < 0) {
					opacity = 0;
				}

				if (opacity > 1) {
					opacity = 1;
				}
				BackgroundImage.Opacity = 1 - opacity;
			};

			var contentStackLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Spacing = 0
			};

			// The transparent image placeholder comes first so the header begins below the
			// background image.
			contentStackLayout.Children.Add(ItemImage());
			contentStackLayout.Children.Add(ItemHeader());
			contentStackLayout.Children.Add(App.Controls.Separator());
			contentStackLayout.Children.Add(ItemDetails());

			scrollView.Content = contentStackLayout;

			relativeLayout.Children.Add(
				scrollView,
				Constraint.Constant (0),
				Constraint.Constant (0),
				Constraint.RelativeToParent ((parent) => parent.Width),
				Constraint.RelativeToParent ((parent) => parent.Height)
			);

			Content = relativeLayout;
		}

		protected Layout<View> ItemImage()
		{
			var relativeLayout = new RelativeLayout {
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};

			var boxImageHolder = new BoxView {
				Color = Color.Transparent
			};

			relativeLayout.Children.Add(
				boxImageHolder,
				Constraint.Constant (0),
				Constraint.Constant (0),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
				Constraint.RelativeToParent ((parent) => {
					return (parent.Width / 2 <= 400 ? parent.Width / 2 : 400);
				})
			);

			var horizontalGradient = new HorizontalGradient {
				Orientation = HorizontalGradientOrientation.Up,
			};

			relativeLayout.Children.Add(
				horizontalGradient,
				Constraint.RelativeToParent ((parent) => {
					return parent.X;
				}),
				Constraint.RelativeToView (boxImageHolder, (parent, sibling) => {
					// A 16-unit gradient sits on the bottom edge of the image area.
					return sibling.Height - 16;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
				Constraint.Constant(16)
			);

			return relativeLayout;
		}

		protected Layout<View> ItemHeader()
		{
			var stackLayout = new StackLayout {
				BackgroundColor = Color.White,
				Padding = new Thickness(App.Layouts.Margin),
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Spacing = 0
			};

			var nameLabel = App.Controls.PrimaryContentLabel(null, 1, true);
			nameLabel.SetBinding(Label.TextProperty, "Item.ItemDescription");
			stackLayout.Children.Add(nameLabel);

			var skuLabel = App.Controls.SecondaryContentLabel(null, 1, false);
			skuLabel.SetBinding(Label.TextProperty, new Binding {
				Path = "Item.ItemCode",
				Converter = new ValueConverter<string>((value) => {
					return String.Format (Labels.SKUFormat, (string)value);
				})
			});
			stackLayout.Children.Add(skuLabel);

			// Spacer
			stackLayout.Children.Add(App.Controls.VerticalSpacer(App.Layouts.Margin));

			var priceAndAddLayout = new RelativeLayout {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Regular button
			this.AddToCart_On =  new Button {
				HorizontalOptions = LayoutOptions.End,
				WidthRequest = 120,
				HeightRequest = App.Layouts.Margin * 3,
				Image = "button_addtocart.png",
				FontSize = App.Fonts.Button.FontSize,
				BorderRadius = 0,
				BorderWidth = 0,
				BackgroundColor = App.Colors.Primary,
				TextColor = Color.White,
			};

			// The button's text is the item price, formatted by CurrencySignConverter.
			AddToCart_On.SetBinding(Button.TextProperty, new Binding {
				Path = "Item.Price",
				Converter = new CurrencySignConverter()
			});

			// Each tap adds the item before the confirmation animation starts.
			AddToCart_On.Clicked += async (object sender, EventArgs e) => {
				ViewModel.AddItemToCart ();
				await AnimateAddToCartButton(sender, e);
			};

			// Null width and height constraints let the button keep its own size requests.
			priceAndAddLayout.Children.Add(AddToCart_On, Constraint.Constant(0), Constraint.Constant(0), null, null);

			// Button to show user their item has been added
			this.AddToCart_Off = new Button {
				HorizontalOptions = LayoutOptions.End,
				IsVisible = false,
				WidthRequest = AddToCart_On.WidthRequest,
				HeightRequest = AddToCart_On.HeightRequest,
				Scale = 0,
				Opacity = 0,
				Text = "  " + Labels.Added,
				Image = "button_check.png",
				FontSize = App.Fonts.Button.FontSize,
				BorderRadius = 0,
				BorderWidth = 0,
				BorderColor = App.Colors.Primary,
				BackgroundColor = Color.Transparent,
				TextColor = App.Colors.Primary,
			};
			// The confirmation button shares the same origin and starts hidden at scale 0, so it
			// can replace the cart button in place.
			priceAndAddLayout.Children.Add(AddToCart_Off, Constraint.Constant(0), Constraint.Constant(0), null, null);

			stackLayout.Children.Add(priceAndAddLayout);

			return stackLayout;
		}

		protected Layout<View> ItemDetails()
		{
			var stackLayout = new StackLayout {
				BackgroundColor = Color.White,
				Padding = new Thickness(App.Layouts.Margin),
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Spacing = App.Layouts.Margin
			};

			// The whole details section is hidden when the item has no long detail.
			stackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding {
				Path = "Item.LongDetail",
				Converter = new ValueConverter<bool>((value) => {
					return !string.IsNullOrEmpty(value as string);
				})
			});

			// Item Details header
			var detailsHeader = App.Controls.SubheaderLabel(Labels.ItemDetails);
			stackLayout.Children.Add(detailsHeader);

			// Item Details
			var detailsLabel = App.Controls.MultilineLabel(null, 1);
			detailsLabel.SetBinding(Label.TextProperty, "Item.LongDetail");
			stackLayout.Children.Add(detailsLabel);

			return stackLayout;
		}

		/// <summary>
		/// The cart button vanishes at once while the confirmation pops in over 250 ms. After 1250
		/// ms from that start the two swap back. Scale and fade are not awaited, so they run
		/// together.
		/// </summary>
		protected async Task AnimateAddToCartButton(object sender, EventArgs e)
		{
			// Reset button states
			AddToCart_On.IsVisible = false;
			AddToCart_On.ScaleTo(0, 0);
			AddToCart_On.FadeTo(0, 0);

			AddToCart_Off.IsVisible = true;
			AddToCart_Off.ScaleTo(1, 250, Easing.SpringOut);
			AddToCart_Off.FadeTo(1, 250, Easing.SpringOut);

			await Task.Delay(1250);

			AddToCart_On.IsVisible = true;
			AddToCart_On.ScaleTo(1, 250, Easing.SpringOut);
			AddToCart_On.FadeTo(1, 250, Easing.SpringOut);

			AddToCart_Off.IsVisible = false;
			AddToCart_Off.ScaleTo(0, 0);
			AddToCart_Off.FadeTo(0, 0);
		}

		/// <summary>
		/// Assigned in ItemHeader, so AnimateAddToCartButton relies on ItemHeader having run first.
		/// </summary>
		private Button AddToCart_On;
		private Button AddToCart_Off;
		private Image BackgroundImage;
	}

}
