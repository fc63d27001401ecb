/*
 * Rebuilds a list cell's view on each binding-context change, with a full-name label as primary
 * content and an image from a bound name as secondary.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using Mobile.Core.Controls;
using Mobile.Core.Helpers;

namespace Mobile.Core.Views
{
    public class ContactListItemCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
			// A null context returns before base handling, so the previous view stays.
			if (BindingContext == null)
			{
				return;
			}
			else
			{
				base.OnBindingContextChanged();

				var image = new Image();
				image.SetBinding(Image.SourceProperty, 
								 new Binding("ImageName", BindingMode.OneWay, new StringToImageConverter()));
				var primaryContentLabel = App.Controls.PrimaryContentLabel();
				primaryContentLabel.SetBinding(Label.TextProperty, "FullName");
				View = new ListItemLayout() { PrimaryContent = new List<View>() { primaryContentLabel }, 
											  SecondaryContent = image };
			}
        }
    }
}
