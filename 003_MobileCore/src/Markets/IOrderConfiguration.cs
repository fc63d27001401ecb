/*
 * IMarketConfiguration holds two IOrderConfiguration values, one for orders and one for auto
 * orders, each exposing read-only warehouse, currency, price, language, country, ship method and
 * category settings.
 */
namespace Mobile.Core.Markets
{
    public interface IMarketConfiguration
    {
        IOrderConfiguration Orders { get; }
        IOrderConfiguration AutoOrders { get; }
    }

    public interface IOrderConfiguration
    {
        int WarehouseID { get; }
        string CurrencyCode { get; }
        int PriceTypeID { get; }
        int LanguageID { get; }
        string DefaultCountryCode { get; }
        int DefaultShipMethodID { get; }
        int CategoryID { get; }
    }
}
