/*
 * An ApiRequest that debits the bank account on file for an order, with an optional MaxAmount.
 */
namespace ObbeTo.RequestModels
{
    public class DebitBankAccountOnFileMobileRequest:ApiRequest
    {
        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
    }
}
