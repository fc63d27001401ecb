/*
 * Holds the three request bodies that save payment details to the account: a card token, a
 * checking account, and the direct-deposit account. None of them derives from ApiRequest, and none
 * carries a customer id or an order id. So they set up the account's payment details and do not
 * pay an order.
 */
using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    /// <summary>
    /// Stores a card token (from GenerateCreditCardToken) in the primary or secondary slot. The
    /// customer is the one the bearer token names.
    /// </summary>
    public class SetAccountCreditCardTokenMobileRequest
    {
        public AccountCreditCardType CreditCardAccountType { get; set; }
        /// <summary>
        /// Has no CVC field, unlike the one-off charge request.
        /// </summary>
        public string CreditCardToken { get; set; }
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
    /// Saves a checking account along with its billing address; the direct-deposit request below
    /// has the same bank fields but no address.
    /// </summary>
    public class SetAccountCheckingMobileRequest
    {
        public BankAccountType BankAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        /// <summary>
        /// The full account number goes out; BankAccountReply sends back only a masked display.
        /// </summary>
        public string BankAccountNumber { get; set; }
        public string BankRoutingNumber { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }
    }

    /// <summary>
    /// The account commissions are paid into.
    /// </summary>
    public class SetAccountDirectDepositMobileRequest
    {
        /// <summary>
        /// Typed as DepositAccountType, not the BankAccountType used by checking requests and bank
        /// debits.
        /// </summary>
        public DepositAccountType DepositAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        /// <summary>
        /// The full number goes out; GetAccountDirectDepositReply sends back only a masked display.
        /// </summary>
        public string BankAccountNumber { get; set; }
        public string BankRoutingNumber { get; set; }
    }
}
