/*
 * Groups a customer's stored payment methods into two credit card slots, one bank account and two
 * wallet slots. Each wallet entry pairs an int wallet type with a display string.
 */
namespace ObbeTo.ResponseModels
{
    public class GetCustomerBillingReply
    {
        public CreditCardAccountReply PrimaryCreditCard { get; set; }
        public CreditCardAccountReply SecondaryCreditCard { get; set; }
        public BankAccountReply BankAccount { get; set; }
        public WalletAccountReply PrimaryWalletAccount { get; set; }
        public WalletAccountReply SecondaryWalletAccount { get; set; }
    }

    public class WalletAccountReply
    {
        public int WalletType { get; set; }
        public string WalletAccountDisplay { get; set; }
    }
}
