using ObbeTo.Shared;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// The account commissions are paid into; only a masked display of the number is sent.
    /// </summary>
    public class GetAccountDirectDepositReply
    {
        public DepositAccountType DepositAccountType { get; set; }
        public string NameOnAccount { get; set; }
        public string BankName { get; set; }
        public string BankAccountNumberDisplay { get; set; }
        public string BankRoutingNumber { get; set; }
    }
}
