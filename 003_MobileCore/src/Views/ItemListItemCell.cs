/*
 * Renders a list cell for an item as a ListItemLayout with an aspect-fit image and a multiline
 * description label. Both are bound to the cell's binding context, and the image URL goes through
 * a converter. The whole view is rebuilt whenever that context changes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Mobile.Core.Controls;
using Mobile.Core.Converters;
using Mobile.Core.ViewModels;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    public class ItemListItemCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Binds to ItemDescription on the cell's current binding context.
            var descriptionLabel = App.Controls.MultilineLabel().Bind(Label.TextProperty, nameof(WebItemViewModel.ItemDescription));

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
            };

            // The converter re-evaluates whenever ImageUrl changes on the bound item.
            image.SetBinding(Image.SourceProperty, new Binding
            {
                Path = "ImageUrl",
                Converter = new ValueConverter<ImageSource>((object value) =>
                {
                    // The "as" cast turns a non-string value into null, which then fails the
                    // absolute-URI check.
                    string source = value as string;
                    // Only absolute, well-formed URIs are loaded remotely. A relative path or
                    // empty text falls back to the bundled placeholder image.
                    if (Uri.IsWellFormedUriString(source, UriKind.Absolute))
                    {
                        return ImageSource.FromUri(new Uri(source));
                    }
                    else
                    {
                        return ImageSource.FromFile("icon_missingimage.png");
                    }
                })
            });

            View = new ListItemLayout
            {
                PrimaryIcon = image,
                PrimaryContent = new List<View>
                {
                    descriptionLabel,
                },
            };
        }
    }
}
