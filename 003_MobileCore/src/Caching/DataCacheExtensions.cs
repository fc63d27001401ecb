/*
 * Hands data services and view models one shared DataCacheService, which reads DataCacheConfig's
 * provider once when this class initializes, so Initialize must come first.
 */
using Mobile.Core.Services;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Caching
{
    public static class DataCacheExtensions
    {
        private static readonly IDataCache Service = new DataCacheService();

        public static IDataCache DataCache(this IDataService dataService)
        {
            return Service;
        }

        public static IDataCache DataCache(this ViewModel viewModel)
        {
            return Service;
        }
    }
}
