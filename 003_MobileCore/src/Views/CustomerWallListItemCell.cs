using System;
using Mobile.Core.Controls;
using System.Collections.Generic;
using Xamarin.Forms;
using Mobile.Core.Models;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Cell for a single wall item; BindingContext must be a CustomerWallItem, or the casts below
    /// throw.
    /// </summary>
    public class CustomerWallListItemCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Views are rebuilt on every binding change, so recycled cells show the new item; a
            // cell the list lets go of (when the next page comes in) is unbound and keeps its views.
            if (BindingContext == null) return;
            var wallItem = (CustomerWallItem)BindingContext;
            var text = App.Controls.PrimaryContentLabel(wallItem.Text, 1, true);
			// Time shown is relative to the device clock at binding time and is not refreshed
			// later.
			var time = App.Controls.SecondaryContentLabel(GlobalUtilities.GetFormattedTimeDifference(Convert.ToDateTime(wallItem.EntryDate), DateTime.Now), 1, false);

			View = new ListItemLayout
            {
				PrimaryContent = new List<View> { text, time },
                SecondaryIcon = null,
                Flat = false
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Tells the list page which item came into view; it drives loading more items.
            MessagingCenter.Send(this, "CellAppearing", ((CustomerWallItem)this.BindingContext).CustomerWallItemID);
        }
    }
}
