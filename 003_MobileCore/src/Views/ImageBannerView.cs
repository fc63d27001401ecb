/*
 * Builds a tappable banner in which a bound image fills the whole view and a translucent caption
 * strip sits over its bottom part. Tapping reads the destination URL from the HomePageBanner
 * binding context, opens an in-app web view for gallery links under a fixed web prefix, and hands
 * any other URL to the device. Errors in the tap handler are logged instead of thrown.
 */
using Mobile.Core.Gestures;
using Mobile.Core.Models;
using System;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    public class ImageBannerView : ContentView
    {
        public ImageBannerView()
        {
            var imgHeaderImage = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            imgHeaderImage.SetBinding(Image.SourceProperty, "ImageSource");

            imgHeaderImage.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async (view) =>
            {
                try
                {
                    //check for navigation
                    bool handled = false;
                    // A binding context that is not a HomePageBanner, or a null URL, throws here,
                    // and the catch below logs it.
                    var url = ((HomePageBanner)BindingContext).DestinationUrl;
                    // The prefix is 37 characters, so Substring(37) is the rest of the URL after
                    // it. For example, ".../mobile_app/real-gallery/x" leaves "real-gallery/x",
                    // which matches.
                    if (!url.StartsWith("app://") &&
                        url.StartsWith("https://www.brand.example/mobile_app/") &&
                        url.Substring(37).StartsWith("real-gallery")) //37= full URL up to app folder, real-gallery = mark
                    {
                        handled = true;
                        await App.Navigation.PushAsync(new ExternalWebView(App.DataService.GetSkinCareContent()), false);
                    }
                    if (!handled)
                    {
                        Device.OpenUri(new Uri(url));
                    }
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                }
            }));

            // The box is black at 67% opacity to darken the image behind the caption.
            // InputTransparent lets taps pass through to the image.
            var boxDescription = new BoxView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, .67),
                InputTransparent = true
            };

            var lblDescription = App.Controls.PrimaryContentLabel();
            lblDescription.HorizontalOptions = LayoutOptions.FillAndExpand;
            lblDescription.VerticalOptions = LayoutOptions.FillAndExpand;
            lblDescription.HorizontalTextAlignment = TextAlignment.Center;
            lblDescription.VerticalTextAlignment = TextAlignment.End;
            lblDescription.LineBreakMode = LineBreakMode.TailTruncation;
            lblDescription.TextColor = App.Colors.Text;
            lblDescription.FontSize = 14;
            lblDescription.InputTransparent = true;
            lblDescription.SetBinding(Label.TextProperty, "Description");

            var rlDescription = new RelativeLayout
            {
                InputTransparent = true
            };

            rlDescription.Children.Add(boxDescription,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            // The label starts 2 units lower and is 2 units shorter, so it stays inside the box
            // with a small top gap.
            rlDescription.Children.Add(lblDescription,
                Constraint.Constant(0),
                Constraint.Constant(2),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height - 2));

            // Hides the whole caption strip when Description is null, empty or whitespace.
            ViewExtensions.Bind(rlDescription, VisualElement.IsVisibleProperty, "Description", value => !string.IsNullOrWhiteSpace((string)value));

            var content = new Grid();
            // The rows split 5:1 on iOS and 4:1 elsewhere. For a height of 240 that gives 200/40
            // on iOS and 192/48 on other platforms.
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value: Device.OS == TargetPlatform.iOS ? 5 : 4, type: GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value: 1, type: GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(value: 1, type: GridUnitType.Star) });

            // The image spans column 0 and rows 0–1, so it fills the grid. The caption strip goes
            // in row 1 and, being added later, draws on top of the image.
            content.Children.Add(imgHeaderImage, 0, 1, 0, 2);
            content.Children.Add(rlDescription, 0, 1);

            Content = content;
        }
    }
}
