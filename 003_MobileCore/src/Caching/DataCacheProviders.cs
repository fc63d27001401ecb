/*
 * Stores cached values: SqliteCacheProvider keeps each value as type-tagged JSON in a
 * DataCacheBlob row through App.Sqlite, while DisabledCacheProvider keeps nothing and always
 * misses. TryGetAsync reports the row's creation time in local time next to the current time and
 * leaves freshness to the caller, and PutAsync overwrites any row for the key and restarts its
 * clock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Helpers;
using Newtonsoft.Json;

namespace Mobile.Core.Caching
{
	public class SqliteCacheProvider : IDataCacheProvider
	{
		public void Initialize()
		{
			Purge();
		}

		public void Purge()
		{
			App.Sqlite.Execute<DataCacheBlob>(db =>
			{
				// Cutoff is UTC now minus the global SecondsToLive, matching the UTC CreatedDate
				// PutAsync writes; a row's own TTL is not consulted. With 3600 seconds, a row
				// written two hours ago is deleted.
				var expirationDate = DateTime.Now.ToUniversalTime().AddSeconds(-DataCacheConfig.SecondsToLive);
				var list = db.Table<DataCacheBlob>().Where(c => c.CreatedDate < expirationDate).ToList();
				foreach (var item in list) db.Delete(item);
			});
		}

		public void Clear()
		{
			App.Sqlite.Execute<DataCacheBlob>(db =>
			{
				db.DeleteAll<DataCacheBlob>();
			});
		}

		public async Task<DataCacheResponse<T>> TryGetAsync<T>(string key)
		{
			var response = new DataCacheResponse<T>
			{
				Success = false,
				Data = default(T),
				CreatedDate = DateTime.MinValue,
				ServerDate = DateTime.MinValue,
				TTL = 0
			};

			var cache = App.Sqlite.Query<DataCacheBlob>((db => db.Table<DataCacheBlob>().FirstOrDefault(c => c.BlobID == key)));
			if (cache != null)
			{
				response.CreatedDate = cache.CreatedDate;
				// ToLocalTime treats an Unspecified Kind as UTC, which is how PutAsync stored it,
				// so it can be compared with ServerDate below.
				if (cache.CreatedDate.Kind != DateTimeKind.Local)
				{
					response.CreatedDate = cache.CreatedDate.ToLocalTime();
				}
				response.ServerDate = DateTime.Now;
				response.TTL = cache.TTL;
			}

			// A row whose Data is empty keeps the dates and TTL set above but still reports a
			// miss.
			if (cache != null && !string.IsNullOrEmpty(cache.Data))
			{
				// These settings must match PutAsync's so the embedded type names are read back.
				response.Data = JsonConvert.DeserializeObject<T>(cache.Data, 
					new JsonSerializerSettings()
					{ 
						TypeNameHandling = TypeNameHandling.Objects,
						TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
					});
				response.Success = true;
			}
			else
			{
				response.Data = default(T);
				response.Success = false;
			}

			return response;
		}

		public async Task PutAsync<T>(string key, long secondsToLive, T o)
		{
            var json = JsonConvert.SerializeObject(o,
                new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Objects,
                    TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                });

			var blob = App.Sqlite.Query<DataCacheBlob>((db => db.Table<DataCacheBlob>().FirstOrDefault(c => c.BlobID == key)));
			// Upsert by BlobID: the lookup and the insert or update run as separate App.Sqlite
			// calls.
			if (blob == null)
			{
				blob = new DataCacheBlob
				{
					BlobID = key,
					CreatedDate = DateTime.Now.ToUniversalTime(),
					TTL = secondsToLive,
					Data = json
				};
				App.Sqlite.Execute<DataCacheBlob>(ctx => { ctx.Insert(blob); });
			}
			else
			{
				blob.Data = json;
				// Every put restarts the entry's age, so repeated puts keep it alive.
				blob.CreatedDate = DateTime.Now.ToUniversalTime();
				blob.TTL = secondsToLive;
				App.Sqlite.Execute<DataCacheBlob>(ctx => { ctx.Update(blob); });
			}
		}

		public async Task InvalidateAsync(string key)
		{
			App.Sqlite.Execute<DataCacheBlob>(db =>
			{
				// BlobID is indexed but not unique, so every row with this exact key is deleted.
				var list = db.Table<DataCacheBlob>().Where(c => c.BlobID == key).ToList();
				foreach (var item in list) db.Delete(item);
			});
		}

		public async Task InvalidateMatchingAsync(string key)
		{
			App.Sqlite.Execute<DataCacheBlob>(db =>
			{
				// Substring match, e.g. key "user" also removes "user:42" and "superuser".
				var list = db.Table<DataCacheBlob>().Where(c => c.BlobID.Contains(key)).ToList();
				foreach (var item in list) db.Delete(item);
			});
		}
	}

	/// <summary>
	/// Nothing is stored and TryGetAsync always misses, so GetAsync runs its command on every call.
	/// </summary>
	public class DisabledCacheProvider : IDataCacheProvider
	{
		public void Initialize()
		{
		}

		public void Purge()
		{
		}

		public void Clear()
		{
		}

		public async Task<DataCacheResponse<T>> TryGetAsync<T>(string key)
		{
			return new DataCacheResponse<T>
			{
				Success = false,
				Data = default(T),
				CreatedDate = DateTime.MinValue,
				ServerDate = DateTime.MinValue,
				TTL = 0
			};
		}

		public async Task PutAsync<T>(string key, long secondsToLive, T o)
		{
		}

		public async Task InvalidateAsync(string key)
		{
		}

		public async Task InvalidateMatchingAsync(string key)
		{
		}
	}

	/// <summary>
	/// When no row exists, CreatedDate and ServerDate stay DateTime.MinValue and TTL stays 0.
	/// </summary>
	public class DataCacheResponse<T>
	{
		public bool Success { get; set; }
		public T Data { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime ServerDate { get; set; }
		public long TTL { get; set; }
	}
}
