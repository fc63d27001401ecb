/*
 * The API's wallet account reply under the app's own name.
 */
namespace Mobile.Core.Models.PaymentMethods
{
    public class IxsaliaWalletAccount : ObbeTo.ResponseModels.WalletAccountReply
    {
    }
}
