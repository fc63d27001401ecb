/*
 * Address categories, where New is 0 and comes before Main.
 */
namespace ObbeTo.Shared
{
    public enum AddressType
    {
        New,
        Main,
        Mail,
        Other
    }
}
