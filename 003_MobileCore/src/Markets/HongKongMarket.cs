/*
 * Describes the Hong Kong market. Its constructor sets the display text, the zh-HK culture and a
 * single country. GetConfigurations returns a configuration whose order and auto-order settings
 * are fixed values: Hong Kong warehouse, "hkd" currency, wholesale pricing, English, country "HK",
 * ship method 48 and category 1.
 */
using Mobile.Core.Configurations;
using System.Collections.Generic;

namespace Mobile.Core.Markets
{
    public class HongKongConfiguration : IMarketConfiguration
    {
        public IOrderConfiguration Orders
        {
            // Each read builds a fresh OrderConfiguration. Every property returns a constant, so
            // separate instances always report identical settings.
            get { return new OrderConfiguration(); }
        }

        public IOrderConfiguration AutoOrders
        {
            // AutoOrderConfiguration overrides nothing, so auto-orders get exactly the same values
            // as regular orders in this market.
            get { return new AutoOrderConfiguration(); }
        }

        #region Nested

        public class OrderConfiguration : IOrderConfiguration
        {
            public int WarehouseID
            {
                get { return Warehouses.HongKong; }
            }

            public string CurrencyCode
            {
                get { return "hkd"; }
            }

            public int PriceTypeID
            {
                get { return PriceTypes.Wholesale; }
            }

            public int LanguageID
            {
                get { return Languages.English; }
            }

            public string DefaultCountryCode
            {
                get { return "HK"; }
            }

            public int DefaultShipMethodID
            {
                get { return 48; }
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

    public class HongKongMarket : Market
    {
        public HongKongMarket()
        {
            Description = "Hong Kong";
            CultureCode = "zh-HK";
            // Unlike the United States market, this market is not flagged as the default.
            IsDefault = false;

            Countries = new List<string>
            {
                "HK",
            };
        }

        public override IMarketConfiguration GetConfigurations()
        {
            return new HongKongConfiguration();
        }
    }
}
