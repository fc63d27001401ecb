/*
 * Read-through cache over an IDataCacheProvider: GetAsync returns a stored value while it is
 * younger than the requested lifetime, otherwise runs the supplied command and stores its result.
 * Invalidation keys are composite format strings filled by string.Format before reaching the
 * provider. The parameterless constructor takes DataCacheConfig.ClientCacheProvider at
 * construction time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile.Core.Caching
{
    public class DataCacheService : IDataCache
    {
        private readonly IDataCacheProvider _clientCacheProvider;

        public DataCacheService()
        {
            _clientCacheProvider = DataCacheConfig.ClientCacheProvider;
        }

        public DataCacheService(IDataCacheProvider clientCacheProvider)
        {
            _clientCacheProvider = clientCacheProvider;
        }

        public async Task<T> GetAsync<T>(string key, Func<Task<T>> command)
        {
            return await GetAsync(key, DataCacheConfig.SecondsToLive, command);
        }

        public async Task<T> GetAsync<T>(string key, long secondsToLive, Func<Task<T>> command)
        {
            if (_clientCacheProvider == null)
            {
                throw new NullReferenceException("DataCacheProvider is not set. Run DataCacheConfig.Initialize in Application_Start()");
            }

            var response = await this._clientCacheProvider.TryGetAsync<T>(key);
            var result = response.Data;
            if (response.Success)
            {
                // Freshness uses the lifetime passed in now, not the TTL stored with the row;
                // created at 10:00 with 3600 seconds it expires at 11:00, so a read at 11:05
                // refetches.
                var expirationDate = response.CreatedDate.AddSeconds(secondsToLive);
                if (expirationDate < response.ServerDate)
                {
                    result = default(T);
                }
            }
            // Any default(T) result, whether from a miss, expiry or a cached null or zero, runs
            // the command; its result is stored even if it is itself default.
            if (EqualityComparer<T>.Default.Equals(result, default(T)))
            {
                result = await command();
                await this._clientCacheProvider.PutAsync(key, secondsToLive, result);
            }            
            return result;            
        }

        public async Task InvalidateAsync(string key, params object[] args)
        {
            if (_clientCacheProvider == null)
            {
                throw new NullReferenceException("DataCacheProvider is not set. Run DataCacheConfig.Initialize in Application_Start()");
            }
            // E.g. key "orders/{0}" with argument 42 invalidates "orders/42".
            await _clientCacheProvider.InvalidateAsync(string.Format(key, args));
        }

        public async Task InvalidateMatchingAsync(string key, params object[] args)
        {
            if (_clientCacheProvider == null)
            {
                throw new NullReferenceException("DataCacheProvider is not set. Run DataCacheConfig.Initialize in Application_Start()");
            }

            await _clientCacheProvider.InvalidateMatchingAsync(string.Format(key, args));
        }

        public void Clear()
        {
            _clientCacheProvider.Clear();
        }
    }
}
