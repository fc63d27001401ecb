/*
 * Separates one-time order items (0) from recurring AutoOrder items (1).
 */
namespace ObbeTo.ResponseModels
{
    public enum ShoppingCartItemType
    {
        Order,
        AutoOrder,
    }
}
