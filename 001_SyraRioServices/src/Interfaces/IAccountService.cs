/*
 * Declares the account calls of the mobile API: four setters for a card token, a checking account,
 * direct deposit and a wallet, each answering with a bool, and one read of the direct-deposit
 * account.
 */
using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of AccountService; see that class for paths and fallbacks.
    /// </summary>
    public interface IAccountService
    {
        Task<bool> SetAccountCreditCardToken(SetAccountCreditCardTokenMobileRequest input);
        Task<bool> SetAccountChecking(SetAccountCheckingMobileRequest input);
        Task<bool> SetAccountDirectDeposit(SetAccountDirectDepositMobileRequest input);
        Task<GetAccountDirectDepositReply> GetAccountDirectDeposit();
        Task<bool> SetAccountWallet(SetAccountWalletMobileRequest input);
    }
}
