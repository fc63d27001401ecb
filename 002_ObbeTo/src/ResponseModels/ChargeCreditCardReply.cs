/*
 * Charge outcome of amount, authorization code and payment id, plus the inherited Result that
 * starts as Failure.
 */
namespace ObbeTo.ResponseModels
{
    public class ChargeCreditCardReply : ApiResponse
    {
        public decimal Amount { get; set; }
        public string AuthorizationCode { get; set; }
        public int PaymentId { get; set; }
    }
}
