/*
 * Wallet payment method, adding a wallet type ID and description.
 */
namespace Mobile.Core.Models
{
    public interface IWallet : IPaymentMethod, IAutoOrderPaymentMethod
    {
        int WalletTypeID { get; set; }
        string WalletDescription { get; set; }
    }
}
