/*
 * Names the two wallet slots an account can hold, Primary being 0.
 */
namespace ObbeTo.RequestModels
{
    public enum AccountWalletType
    {
        Primary,
        Secondary
    }
}
