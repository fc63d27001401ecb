using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    /// <summary>
    /// Debits a bank account not on file for OrderId, optionally capped by MaxAmount.
    /// </summary>
    public class DebitBankAccountMobileRequest:ApiRequest
    {
        public BankAccountType BankAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankRoutingNumber { get; set; }

        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
    }
}
