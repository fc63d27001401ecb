/*
 * Carries a card token, its expiry, CVC and billing address, so an order can be charged without
 * saving the card to the account.
 */
namespace ObbeTo.RequestModels
{
    /// <summary>
    /// Charges a card token not on file for OrderId, optionally capped by MaxAmount.
    /// </summary>
    public class ChargeCreditCardTokenMobileRequest:ApiRequest
    {
        /// <summary>
        /// A token, not the card number; GenerateCreditCardTokenAsync produces one.
        /// </summary>
        public string CreditCardToken { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        /// <summary>
        /// Unlike SetAccountCreditCardTokenMobileRequest, this charge request carries a CVC.
        /// </summary>
        public string CvcCode { get; set; }
        public string BillingName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }

        /// <summary>
        /// The OrderId of a CreateOrderReply.
        /// </summary>
        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
    }
}
