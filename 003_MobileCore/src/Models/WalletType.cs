/*
 * Wallet slots: New 0 is the default, Primary 1, Secondary 2.
 */
namespace Mobile.Core.Models
{
    public enum WalletType
    {
        New = 0,
        Primary = 1,
        Secondary = 2
    }
}
