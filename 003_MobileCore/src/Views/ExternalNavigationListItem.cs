using System;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Menu entry that launches an external address instead of an in-app page. Url is a factory, so
    /// the address is computed at navigation time and can reflect current state.
    /// </summary>
    public class ExternalNavigationListItem : INavigationListItem
    {
        /// <summary>
        /// Gets or sets the name of the list item
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the list item.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the url to be launch by either a web browser or
        /// other destination when navigated to.
        /// </summary>
        /// <value>The URL.</value>
        public Func<string> Url { get; set; }

        /// <summary>
        /// Gets or sets whether this page/view should be presented modally or not.
        /// </summary>
        /// <value><c>true</c> if this instance is modal; otherwise, <c>false</c>.</value>
        public bool IsModal { get; set; }

        /// <summary>
        /// Gets or sets the list item's indicator view which is located on the right side of the item.
        /// In most cases this should be a <see cref="T:Xamarin.Forms.Label"/>
        /// </summary>
        /// <value>The indicator.</value>
        public View Indicator { get; set; }

        /// <summary>
        /// Returns the <see cref="ExternalNavigationListItem"/> name.
        /// </summary>
        /// <returns>The name</returns>
        public override string ToString()
        {
            // Returns null when Name is unset, so list displays relying on ToString show nothing
            // for such items.
            return Name;
        }
    }
}
