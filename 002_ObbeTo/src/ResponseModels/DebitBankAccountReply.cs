/*
 * Same shape as ChargeWalletAccountReply: ApiResponse plus amount, authorization code and payment
 * ID.
 */
namespace ObbeTo.ResponseModels
{
    public class DebitBankAccountReply : ApiResponse
    {
        public decimal Amount { get; set; }
        public string AuthorizationCode { get; set; }
        public int PaymentId { get; set; }
    }
}
