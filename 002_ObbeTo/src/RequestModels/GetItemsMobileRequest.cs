/*
 * Asks for items by ID together with the order settings that OrderConfiguration groups: warehouse,
 * currency, price type, language, defaults and category.
 */
namespace ObbeTo.RequestModels
{
    public class GetItemsMobileRequest
    {
        public int[] ItemIds { get; set; }
        public OrderConfiguration Configuration { get; set; }
    }

    /// <summary>
    /// Plain value holder, and every int field is zero unless set.
    /// </summary>
    public class OrderConfiguration
    {
        public int WarehouseId { get; set; }
        public string CurrencyCode { get; set; }
        public int PriceTypeId { get; set; }
        public int LanguageId { get; set; }
        public string DefaultCountryCode { get; set; }
        public int DefaultShipMethodId { get; set; }
        public int CategoryId { get; set; }
    }
}
