/*
 * Declares the payment calls: a point-account balance, card charges by token, bank debits and
 * wallet charges, each with one form for new details and one for details on file, plus a lookup of
 * auto-order payment methods and card tokenization.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using ObbeTo.Shared;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of PaymentService; see that class for paths and fallbacks.
    /// </summary>
    public interface IPaymentService
    {
        Task<decimal> GetPointAccount(int pointAccountID);
        /// <summary>
        /// This form takes a token with its expiry, CVC and billing address; the OnFile form takes
        /// a different request model.
        /// </summary>
        Task<ChargeCreditCardReply> ChargeCreditCardToken(ChargeCreditCardTokenMobileRequest input);
        Task<ChargeCreditCardReply> ChargeCreditCardTokenOnFile(ChargeCreditCardTokenOnFileMobileRequest input);
        Task<DebitBankAccountReply> DebitBankAccount(DebitBankAccountMobileRequest input);
        Task<DebitBankAccountReply> DebitBankAccountOnFile(DebitBankAccountOnFileMobileRequest input);
        Task<ChargeWalletAccountReply> ChargeWalletAccount(ChargeWalletAccountMobileRequest input);
        Task<ChargeWalletAccountReply> ChargeWalletAccountOnFile(ChargeWalletAccountOnFileMobileRequest input);
        Task<Dictionary<AutoOrderPaymentType, int[]>> GetPaymentMethodsUsedInCustomerAutoOrdersAsync();
        /// <summary>
        /// Turns a raw card number and expiry into the token string that
        /// ChargeCreditCardTokenMobileRequest and SetAccountCreditCardTokenMobileRequest take.
        /// </summary>
        Task<string> GenerateCreditCardTokenAsync(string creditCardNumber, int expirationMonth, int expirationYear);
    }
}
