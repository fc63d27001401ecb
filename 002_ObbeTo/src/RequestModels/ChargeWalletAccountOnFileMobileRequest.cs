/*
 * An ApiRequest that charges the wallet on file against an order, with an optional MaxAmount.
 */
namespace ObbeTo.RequestModels
{
    public class ChargeWalletAccountOnFileMobileRequest:ApiRequest
    {
        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
    }
}
