/*
 * Deposit account kinds numbered 0 to 3, with Checking as 0.
 */
namespace ObbeTo.Shared
{
    public enum DepositAccountType
    {
        Checking,
        Saving,
        Business,
        Personal
    }
}
