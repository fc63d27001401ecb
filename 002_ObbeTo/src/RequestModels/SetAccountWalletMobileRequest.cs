/*
 * Holds a wallet account string with its account type and numeric wallet type.
 */
namespace ObbeTo.RequestModels
{
    public class SetAccountWalletMobileRequest
    {
        public AccountWalletType WalletAccountType { get; set; }
        public int WalletType { get; set; }
        public string WalletAccount { get; set; }
    }
}
