/*
 * Derives from ApiRequest, so it can sit in a TransactionalMobileRequest list, and charges a
 * stored card, picked by account type, against an order.
 */
using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    public class ChargeCreditCardTokenOnFileMobileRequest:ApiRequest
    {
        public AccountCreditCardType CreditCardAccountType { get; set; }
        public string CvcCode { get; set; }

        public int OrderId { get; set; }
        public decimal? MaxAmount { get; set; }
        public int? MerchantWarehouseIdOverride { get; set; }
        public string ClientIpAddress { get; set; }
    }
}
