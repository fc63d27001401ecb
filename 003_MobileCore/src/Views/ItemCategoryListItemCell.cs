/*
 * Renders a list cell for a category as a ListItemLayout holding a single label bound to
 * WebCategoryDescription. The cell's content is rebuilt each time its binding context changes.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    public class ItemCategoryListItemCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The path resolves against the cell's binding context, which is expected to be a
            // WebCategoryViewModel.
            var titleXLabel = App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, nameof(WebCategoryViewModel.WebCategoryDescription));
            View = new ListItemLayout
            {
                PrimaryContent = new List<View>
                {
                    titleXLabel,
                },
            };
        }
    }
}
