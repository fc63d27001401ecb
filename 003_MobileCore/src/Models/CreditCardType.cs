/*
 * Card slots; New 0 is the default, then Primary 1, Secondary 2.
 */
namespace Mobile.Core.Models
{
    public enum CreditCardType
    {
        New = 0,
        Primary = 1,
        Secondary = 2
    }
}
