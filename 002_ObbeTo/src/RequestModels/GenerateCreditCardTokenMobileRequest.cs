/*
 * Carries a raw card number with its expiry month and year for tokenizing.
 */
namespace ObbeTo.RequestModels
{
    public class GenerateCreditCardTokenMobileRequest
    {
        public string CreditCardNumber { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
    }
}
