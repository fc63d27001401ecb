using ObbeTo.ResponseModels;

namespace Mobile.Core.Models
{
    // The shop's models are the API's replies under the app's names.

    public class WebCategory : WebCategoryReply
    {
    }

    public class ItemSummary : ItemSummaryReply
    {
    }

    public class Item : ItemReply
    {
    }

    /// <summary>
    /// The totals of a cart for an address, with the ship methods that can deliver there.
    /// </summary>
    public class CalculatedOrder : CalculateOrderReply
    {
    }

    public class OrderSummary : OrderSummaryReply
    {
    }

    public class Order : OrderReply
    {
    }

    public class AutoOrder : AutoOrderReply
    {
    }
}
