/*
 * Splits cart lines into Order, value 0, and AutoOrder, value 1.
 */
namespace Mobile.Core.Models
{
    public enum ShoppingCartItemType
    {
        Order,
        AutoOrder
    }
}
