/*
 * The kinds of ship-to address an order uses, with explicit fixed values.
 */
namespace Mobile.Core.Models
{
    public enum ShippingAddressType
    {
        NotSpecified = 0,
        New = 1,
        Customer = 2,
        Preferred = 3,
        Shipping = 4,
    }
}
