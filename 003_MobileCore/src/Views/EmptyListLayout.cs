/*
 * Builds a vertically centred stack holding an optional image and a centred secondary label. The
 * sides get the app margin, the top gets topPadding and the bottom gets none.
 */
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// What a list shows when it has nothing: a picture (unless showImage is false) and a message.
    /// </summary>
    public class EmptyListLayout : ContentView
    {
        /// <summary>
        /// topPadding pushes the content down; for example, 20 gives Thickness(Margin, 20, Margin,
        /// 0).
        /// </summary>
        public EmptyListLayout(string message, string imageSource = null, bool showImage = true, int topPadding = 0)
        {
            var layout = new StackLayout
            {
                Padding = new Thickness(App.Layouts.Margin, topPadding, App.Layouts.Margin, 0),
                Spacing = App.Layouts.Margin,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The image is added only when showImage is true and imageSource is non-empty;
            // otherwise the message stands alone.
            if (showImage && !string.IsNullOrEmpty(imageSource))
            {
                layout.Children.Add(new Image { Source = ImageSource.FromFile(imageSource), HorizontalOptions = LayoutOptions.Center });
            }

            var label = App.Controls.SecondaryContentLabel(message, 1, true);
            label.HorizontalTextAlignment = TextAlignment.Center;
            layout.Children.Add(label);

            Content = layout;
        }
    }
}
