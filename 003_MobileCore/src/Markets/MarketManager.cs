
/*
 * Returns a new market instance for a country code on each call. Matching is exact and
 * case-sensitive, so "hk", null or any other unlisted code yields the United States market.
 */
namespace Mobile.Core.Markets
{
    public static class MarketManager
    {
        public static IMarket GetMarket(string country)
        {
            switch(country)
            {
                case "US":
                    return new UnitedStatesMarket();
                case "HK":
                    return new HongKongMarket();
                case "MX":
                    return new MexicoMarket();
                default:
                    return new UnitedStatesMarket();
            }
        }
    }
}
