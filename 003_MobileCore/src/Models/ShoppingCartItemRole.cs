/*
 * Cart line role; None is zero and the default, Coupon is 1.
 */
namespace Mobile.Core.Models
{
    public enum ShoppingCartItemRole
    {
        None,
        Coupon
    }
}
