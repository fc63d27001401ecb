/*
 * IDataCache is what callers use: get-or-fetch by key and formatted-key invalidation.
 * IDataCacheProvider is the storage behind it, returning raw hits with timestamps and leaving
 * freshness to the caller.
 */
using System;
using System.Threading.Tasks;

namespace Mobile.Core.Caching
{
    public interface IDataCache
    {
        Task<T> GetAsync<T>(string key, Func<Task<T>> command);
        Task<T> GetAsync<T>(string key, long secondsToLive, Func<Task<T>> command);
        Task InvalidateAsync(string key, params object[] args);
        Task InvalidateMatchingAsync(string key, params object[] args);
    }

    public interface IDataCacheProvider
    {
        void Initialize();
        void Purge();
        void Clear();
        Task<DataCacheResponse<T>> TryGetAsync<T>(string key);
        Task PutAsync<T>(string key, long secondsToLive, T o);
        Task InvalidateAsync(string key);
        Task InvalidateMatchingAsync(string key);
    }
}
