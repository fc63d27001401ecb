/*
 * Marks an extra role for a cart item; None is 0.
 */
namespace ObbeTo.ResponseModels
{
    public enum ShoppingCartItemRole
    {
        None,
        Coupon
    }
}
