/*
 * Holds the process-wide cache provider and default lifetime in static fields; call Initialize
 * before constructing a DataCacheService without arguments, since that constructor reads
 * ClientCacheProvider.
 */
using Mobile.Core.Helpers;

namespace Mobile.Core.Caching
{
    public static class DataCacheConfig
    {
        private static IDataCacheProvider _dataCacheProvider;
        private static long _secondsToLive = CacheInterval.Hours(1); //One Hour

        public static void Initialize(IDataCacheProvider dataCacheProvider)
        {
            Initialize(dataCacheProvider, _secondsToLive);
        }

        public static void Initialize(IDataCacheProvider dataCacheProvider, long secondsToLive)
        {
            // Stored before the provider's Initialize runs, because the SQLite provider purges
            // using SecondsToLive.
            _secondsToLive = secondsToLive;
            _dataCacheProvider = dataCacheProvider;
            _dataCacheProvider.Initialize();
        }

        public static IDataCacheProvider ClientCacheProvider { get { return _dataCacheProvider; } }

        public static long SecondsToLive { get { return _secondsToLive; } }
    }
}
