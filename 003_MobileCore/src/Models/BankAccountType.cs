/*
 * Bank account slots; New is 0 and the default, Primary is 1.
 */
namespace Mobile.Core.Models
{
    public enum BankAccountType
    {
        New = 0,
        Primary = 1
    }
}
