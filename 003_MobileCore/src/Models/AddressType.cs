/*
 * Address kinds with fixed values; New = 0 is the default value.
 */
namespace Mobile.Core.Models
{
    public enum AddressType
    {
        New = 0,
        Main = 1,
        Mail = 2,
        Other = 3,
    }
}
