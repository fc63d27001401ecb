using System.Collections.Generic;

using Xamarin.Forms;

namespace Mobile.Core.Models
{
    public class ReportDefinitionCell : ViewCell
    {
        #region Lifecycle

        /// <summary>
        /// Do set up things (like replacing the previous view)
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            // don't forget to call...
            base.OnBindingContextChanged();

            // now do all custom things...
            Label primaryContentLabel = App.Controls.PrimaryContentLabel(null, 1, false)
                .Bind(Label.TextProperty, "Title");

            Mobile.Core.Controls.ListItemLayout cellContent = new Controls.ListItemLayout()
            {
                PrimaryContent = new List<View>() { primaryContentLabel }
            };

            // Replacing the view on each binding-context change means a reused cell shows only the
            // current item; its label binds to that item's Title.
            this.View = cellContent;
        }

        #endregion
    }
}
