/*
 * Order settings for auto orders; it restates all seven IOrderConfiguration properties, so one
 * implementing member satisfies both declarations.
 */
namespace Mobile.Core.Markets
{
    public interface IAutoOrderConfiguration : IOrderConfiguration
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
