namespace TeltaLor.WebService
{
    /// <summary>
    /// Changes a customer's profile; fields left null are not changed. The API takes the same
    /// request without the customer, whom the token names.
    /// </summary>
    public class UpdateCustomerRequest : ObbeTo.RequestModels.UpdateCustomerMobileRequest
    {
        public int CustomerID { get; set; }
    }

    /// <summary>
    /// The fields of the API's SetAccountCreditCardTokenMobileRequest with the customer, but with
    /// this namespace's AccountCreditCardType, which the payment page assigns.
    /// </summary>
    public class SetAccountCreditCardTokenRequest
    {
        public int CustomerID { get; set; }
        public AccountCreditCardType CreditCardAccountType { get; set; }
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
    /// The fields of the API's SetAccountCheckingMobileRequest with the customer, but with this
    /// namespace's BankAccountType, which the payment page assigns.
    /// </summary>
    public class SetAccountCheckingRequest
    {
        public int CustomerID { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankRoutingNumber { get; set; }
        public BankAccountType BankAccountType { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingCity { get; set; }
        public string BillingState { get; set; }
        public string BillingZip { get; set; }
        public string BillingCountry { get; set; }
    }

    public class SetAccountDirectDepositRequest : ObbeTo.RequestModels.SetAccountDirectDepositMobileRequest
    {
        public int CustomerID { get; set; }
    }
}
