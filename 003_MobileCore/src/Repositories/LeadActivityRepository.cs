/*
 * Keeps lead activity records in a local SQLite table: reads return every activity of one lead,
 * saves insert or replace one activity, and deletes remove one activity by its own ID. Each async
 * method does its work synchronously under a static lock shared by all instances and returns a
 * completed task, and Get, Put and Delete wrap them through AsyncHelper.RunSync. Dispose closes
 * the connection opened in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using Mobile.Core.Models;
using Mobile.Core.Services;
using Mobile.Core.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Mobile.Core.Repositories
{
    public class LeadActivityRepository : IRepository, IDisposable
    {
        private SQLiteConnection database;

        #region Constructors
        public LeadActivityRepository()
        {
            // Resolves the platform SQLite service, so that service must be registered with
            // DependencyService before this constructor runs.
            database = DependencyService.Get<ISqliteService>().GetConnection();
            // Makes sure the LeadActivity table exists before any query runs.
            database.CreateTable<LeadActivity>();
        }
        #endregion

        #region GetAsync
        /// <summary>
        /// Gets an activity object from sqlite
        /// </summary>
        /// <param name="key">ID object of request</param>
        /// <returns>List<LeadActivity></returns>
        public T Get<T>(object key)
            where T : class
        {
            var returnValue = default(T);

            try
            {
                // Any failure in GetAsync is caught below and yields default(T). This includes a
                // key that is not a Guid, or a T other than List<LeadActivity>.
                returnValue = AsyncHelper.RunSync<T>(() => GetAsync<T>(key));
            }
            catch(Exception ex)
            {
                // Just catch it so we return null
            }

            return returnValue;
        }
        public async Task<T> GetAsync<T>(object key)
            where T : class
        {
            var returnValue = default(T);
            var leadId = Guid.Empty;

            // The key is read through ToString, so both a Guid and its string form work; a null
            // key throws before parsing.
            if (!Guid.TryParse(key.ToString(), out leadId))
                throw new Exception("unable to parse Guid for GetAsync<LeadActivity>");

            var queryResult = new List<LeadActivity>();

            lock (locker)
            {
                queryResult = database.Table<LeadActivity>()
                    .Where(c => c.LeadID == leadId)
                    .ToList();
            }

            // ChangeType passes the list through only when T is exactly List<LeadActivity>; any
            // other T throws here.
            returnValue = (T)Convert.ChangeType(queryResult, typeof(T));

            return await Task.FromResult(returnValue);
        }
        #endregion

        #region PutAsync
        /// <summary>
        /// Static, so one lock guards the table for every repository instance in the process.
        /// </summary>
        private static object locker = new object();
        public bool Put(object key, object data)
        {
            return AsyncHelper.RunSync<bool>(() => PutAsync(key, data));
        }

        /// <summary>
        /// Saves an activity object to sqlite
        /// </summary>
        /// <param name="data">LeadActivity object to save</param>
        public async Task<bool> PutAsync(object key, object data)
        {
            var returnValue = false;
            var leadActivity = data as LeadActivity;

            if (leadActivity == null)
                throw new NullReferenceException("Unable to convert object to LeadActivity");

            // Stamped on every save, so replacing an existing row overwrites its earlier
            // CreatedDate with the current local time.
            leadActivity.CreatedDate = DateTime.Now;

            lock (locker)
            {
                // InsertOrReplace matches on the table's primary key; true is returned whenever
                // this call does not throw.
                Convert.ToBoolean(database.InsertOrReplace(leadActivity));
                returnValue = true;
            }

            return await Task.FromResult(returnValue);
        }
        #endregion

        #region DeleteAsync
        /// <summary>
        /// Deletes an activity object from sqlite
        /// </summary>
        /// <param name="key">ID of the LeadActivity object to delete</param>
        public bool Delete(object key)
        {
            return AsyncHelper.RunSync<bool>(() => DeleteAsync(key));
        }
        public async Task<bool> DeleteAsync(object key)
        {
            Guid leadActivityId;

            if (!Guid.TryParse(key.ToString(), out leadActivityId))
                throw new Exception("unable to parse Guid for DeleteAsync<LeadActivity>");

            var returnValue = false;

            lock (locker)
            {
                var result = database.Table<LeadActivity>()
                    .FirstOrDefault(c => c.ID == leadActivityId);

                // A missing row yields false rather than an exception.
                if (result != null)
                {
                    Convert.ToBoolean(database.Delete(result));
                    returnValue = true;
                }
            }

            return await Task.FromResult(returnValue);
        }
        #endregion

        #region Serialization
        public virtual string Serialize(object data)
        {
            // Type names with simple assembly names are embedded, so Deserialize can rebuild the
            // concrete types.
            return JsonConvert.SerializeObject(data, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Objects,
                TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
            });
        }

        public virtual T Deserialize<T>(string data)
            where T : class
        {
            // Null or empty input yields null instead of a parse error.
            if (!string.IsNullOrEmpty(data))
            {
                return JsonConvert.DeserializeObject<T>(data, new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Objects,
                    TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                });
            }

            return default(T);
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            database.Close();
            database.Dispose();
        }
        #endregion
    }
}
