using ObbeTo.Shared;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A stored card; only a masked display of the number is sent.
    /// </summary>
    public class CreditCardAccountReply
    {
        public string CreditCardNumberDisplay { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string BillingName { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }
    }

    /// <summary>
    /// A stored bank account; only a masked display of the account number is sent.
    /// </summary>
    public class BankAccountReply
    {
        public BankAccountType BankAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        public string BankAccountNumberDisplay { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }
    }
}
