using System;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Menu entry that opens an in-app page. Page is a factory, so each navigation can build a
    /// fresh page rather than holding one while the list exists.
    /// </summary>
    public class NavigationListItem : INavigationListItem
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
        /// Gets or sets the page reference.
        /// </summary>
        /// <value>The page.</value>
        public Func<Page> Page { get; set; }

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
        /// Returns the <see cref="NavigationListItem"/> name.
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
