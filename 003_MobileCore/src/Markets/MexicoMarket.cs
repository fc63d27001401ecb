/*
 * Describes the Mexico market. Its constructor sets the es-MX culture and the single country "MX".
 * GetConfigurations supplies order and auto-order settings for the Mexico warehouse: "mxp"
 * currency, wholesale pricing, Spanish, ship method 5 and category 1.
 */
using Mobile.Core.Configurations;
using System.Collections.Generic;

namespace Mobile.Core.Markets
{
    public class MexicoConfiguration : IMarketConfiguration
    {
        public IOrderConfiguration Orders
        {
            // A new settings object is created on each read of Orders. This is harmless because
            // every property on it returns a constant.
            get { return new OrderConfiguration(); }
        }

        public IOrderConfiguration AutoOrders
        {
            // AutoOrderConfiguration inherits every value unchanged, so auto-orders and orders in
            // Mexico resolve to the same warehouse, currency and ship method.
            get { return new AutoOrderConfiguration(); }
        }

        #region Nested

        public class OrderConfiguration : IOrderConfiguration
        {
            public int WarehouseID
            {
                get { return Warehouses.Mexico; }
            }

            public string CurrencyCode
            {
                get { return "mxp"; }
            }

            public int PriceTypeID
            {
                get { return PriceTypes.Wholesale; }
            }

            public int LanguageID
            {
                get { return Languages.Spanish; }
            }

            public string DefaultCountryCode
            {
                get { return "MX"; }
            }

            public int DefaultShipMethodID
            {
                get { return 5; }
            }

            public int CategoryID
            {
                get { return 1; }
            }
        }

        public class AutoOrderConfiguration : OrderConfiguration
        {

        }

        #endregion
    }

    public class MexicoMarket : Market
    {
        public MexicoMarket()
        {
            Description = "Mexico";
            CultureCode = "es-MX";
            IsDefault = false;

            // Countries holds only "MX", the same code that MarketManager maps to this market.
            Countries = new List<string>
            {
                "MX",
            };
        }

        public override IMarketConfiguration GetConfigurations()
        {
            return new MexicoConfiguration();
        }
    }
}
