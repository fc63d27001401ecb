/*
 * Names which stored card an account uses, where Primary is 0.
 */
namespace ObbeTo.Shared
{
    public enum AccountCreditCardType
    {
        Primary,
        Secondary,
    }
}
