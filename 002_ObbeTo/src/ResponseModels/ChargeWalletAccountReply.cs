/*
 * Extends ApiResponse with the charged amount, authorization code and payment ID.
 */
namespace ObbeTo.ResponseModels
{
    public class ChargeWalletAccountReply : ApiResponse
    {
        public decimal Amount { get; set; }
        public string AuthorizationCode { get; set; }
        public int PaymentId { get; set; }
    }
}
