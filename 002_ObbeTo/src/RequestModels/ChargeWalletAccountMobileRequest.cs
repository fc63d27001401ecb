/*
 * An ApiRequest that charges a wallet account, given by number and type, against an order, with an
 * optional MaxAmount.
 */
namespace ObbeTo.RequestModels
{
    public class ChargeWalletAccountMobileRequest:ApiRequest
    {
        public string WalletAccountNumber { get; set; }
        public int WalletTypeId { get; set; }
        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
    }
}
