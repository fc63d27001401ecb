/*
 * A list cell for an order summary. Three stacked labels are bound to OrderID, OrderDate and
 * OrderStatus as primary content, and Total is shown through the currency converter as secondary
 * content. The OrderID text is the Order label, a space, and the id formatted with OrderIDFormat,
 * matching the order detail title. The date uses the short date pattern.
 */
using System.Collections.Generic;
using Mobile.Core.Controls;
using Mobile.Core.Converters;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// One row of the order history: the order number and total, then its date and status.
    /// </summary>
    public class OrderListItemCell : ViewCell
    {
        public OrderListItemCell()
        {
            View = new ListItemLayout
            {
                PrimaryContent = new List<View>
                {
                    App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, nameof(OrderSummary.OrderID), value => Labels.Order + " " + string.Format(Labels.OrderIDFormat, value)),
                    App.Controls.SecondaryContentLabel().Bind(Label.TextProperty, nameof(OrderSummary.OrderDate), "{0:d}"),
                    App.Controls.SecondaryContentLabel().Bind(Label.TextProperty, nameof(OrderSummary.OrderStatus)),
                },
                SecondaryContent = App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, nameof(OrderSummary.Total), new CurrencySignConverter())
            };
        }
    }
}
