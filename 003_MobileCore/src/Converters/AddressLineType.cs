/*
 * Picks one of three address lines; Line1 is the zero value.
 */
namespace Mobile.Core.Converters
{
    public enum AddressLineType
    {
        Line1,
        Line2,
        Line3
    }
}
