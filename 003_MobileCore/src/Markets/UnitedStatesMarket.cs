/*
 * Describes the United States market, which MarketManager returns for "US" and for any unmatched
 * code. Its constructor marks it as the default. GetConfigurations supplies constant order and
 * auto-order settings: USA warehouse, "usd", wholesale pricing, English, ship method 1 and
 * category 32.
 */
using Mobile.Core.Configurations;
using System.Collections.Generic;

namespace Mobile.Core.Markets
{
    public class UnitedStatesConfiguration : IMarketConfiguration
    {
        public IOrderConfiguration Orders
        {
            get { return new OrderConfiguration(); }
        }

        public IOrderConfiguration AutoOrders
        {
            get { return new AutoOrderConfiguration(); }
        }

        #region Nested

        public class OrderConfiguration : IOrderConfiguration
        {
            public int WarehouseID
            {
                get { return Warehouses.USA; }
            }

            public string CurrencyCode
            {
                get { return "usd"; }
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
                get { return "US"; }
            }

            public int DefaultShipMethodID
            {
                get { return 1; }
            }

            public int CategoryID
            {
                // The category here is 32, unlike the 1 returned by the Hong Kong and Mexico
                // configurations.
                get { return 32; }
            }
        }

        /// <summary>
        /// This empty subclass means auto-orders inherit every United States order value, including
        /// ship method 1 and category 32.
        /// </summary>
        public class AutoOrderConfiguration : OrderConfiguration
        {
            
        }

        #endregion
    }

    public class UnitedStatesMarket : Market
    {
        public UnitedStatesMarket()
        {
            Description = "United States";
            CultureCode = "en-US";
            // IsDefault is true here, while the Hong Kong and Mexico markets set it to false.
            IsDefault = true;

            Countries = new List<string>
            {
                "US",
            };
        }

        public override IMarketConfiguration GetConfigurations()
        {
            return new UnitedStatesConfiguration();
        }
    }
}
