/*
 * Keeps one static SQLite connection shared by all instances. Query and Execute hold a static lock
 * while they run a caller's delegate, and they first create the table for T if it is missing.
 * List-returning overloads materialize their results inside the lock. On top of these sit stores
 * for the saved identity and its per-customer configuration, the JWT and user name (each saved by
 * delete-then-insert), recent report activity, and read company news ids.
 */
using Mobile.Core.Models;
using Mobile.Core.Models.Authentication;
using SQLite;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Mobile.Core.Services
{
    public class SqliteService
    {
        /// <summary>
        /// SQL Lite Connection Object
        /// </summary>
        public static SQLiteConnection _database;

        /// <summary>
        /// Create the database if it hasn't already been created
        /// </summary>
        public SqliteService()
        {
            // Only the first construction asks the platform ISqliteService for a connection.
            _database = (_database ?? DependencyService.Get<ISqliteService>().GetConnection());
            // Every construction drops the ShoppingCartItem table, so cart rows do not survive
            // creating another SqliteService.
            _database.DropTable<ShoppingCartItem>();
        }

        /// <summary>
        /// Lock object
        /// </summary>
        public static readonly object Locker = new object();

        /// <summary>
        /// SQLite.Net Query Methods
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public T Query<T>(Func<SQLiteConnection, T> func)
            where T : ISqliteModel
        {
            // C# lock is reentrant on one thread, so nested calls such as GetIdentity into
            // GetIdentityConfiguration do not deadlock.
            lock (Locker)
            {
                // Creating the table first means a query against a fresh database sees an empty
                // table rather than a missing one.
                _database.CreateTable<T>();
                return func(_database);
            }
        }

        public List<T> Query<T>(Func<SQLiteConnection, TableQuery<T>> func)
            where T : ISqliteModel
        {
            lock (Locker)
            {
                _database.CreateTable<T>();
                // ToList runs the deferred query while the lock is still held.
                return func(_database).ToList();
            }
        }

        public List<T> Query<T>(Func<SQLiteConnection, IEnumerable<T>> func)
            where T : ISqliteModel
        {
            lock (Locker)
            {
                _database.CreateTable<T>();
                return func(_database).ToList();
            }
        }

        /// <summary>
        /// T only chooses which table is ensured; the action may touch any table.
        /// </summary>
        public void Execute<T>(Action<SQLiteConnection> action)
            where T : ISqliteModel
        {
            lock (Locker)
            {
                _database.CreateTable<T>();
                action(_database);
            }
        }


        /// <summary>
        /// Load the user's saved identity along with its configuration
        /// </summary>
        /// <returns></returns>
        public Identity GetIdentity()
        {
            return Query<Identity>(db =>
            {
                // Only the first Identity row is read.
                Identity identity = db.Table<Identity>().FirstOrDefault();

                if (identity != null)
                {
                    // Attaches the customer's configuration, creating a default row if none
                    // exists.
                    identity.Configuration = GetIdentityConfiguration(identity.CustomerID);
                }

                return identity;
            });
        }

        public int InsertIdentity(Identity identity)
        {
            var result = 0;

            Execute<Identity>(db => {
                // Returns the value reported by the connection's Insert call.
                result = db.Insert(identity);
            });

            // Guarantees that a configuration row exists for the inserted customer.
            EnsureIdentityConfiguration(identity.CustomerID);

            return result;
        }

        public int UpdateIdentity(Identity identity)
        {
            var result = 0;

            Execute<Identity>(db => {
                db.Update(identity);
                // Returns the CustomerID, not an affected-row count.
                result = identity.CustomerID;
            });

            EnsureIdentityConfiguration(identity.CustomerID);

            return result;
        }

        public int DeleteIdentity()
        {
            int result = 0;

            Execute<Identity>(db => {
                result = db.DeleteAll<Identity>();
            });

            return result;
        }

        public int SaveIdentity(Identity identity)
        {
            Identity savedIdentity = GetIdentity();

            // Example: saved CustomerID 42 with incoming 42 updates the row; incoming 57 deletes
            // every identity and inserts the new one, leaving one row.
            if (savedIdentity != null && savedIdentity.CustomerID == identity.CustomerID)
            {
                return UpdateIdentity(identity);
            }
            else
            {
                DeleteIdentity();
                return InsertIdentity(identity);
            }
        }

        public JwtToken GetJwt()
        {
            return Query<JwtToken>(db => {
                return db.Table<JwtToken>().FirstOrDefault();
            });
        }

        public int InsertJwt(JwtToken token)
        {
            int result = 0;

            Execute<JwtToken>(db => {
                result = db.Insert(token);
            });

            return result;
        }

        public int DeleteJwt()
        {
            int result = 0;

            Execute<JwtToken>(db => {
                result = db.DeleteAll<JwtToken>();
            });

            return result;
        }

        public int SaveJwt(JwtToken token)
        {
            // Clearing first leaves a single token row after the insert.
            DeleteJwt();
            return InsertJwt(token);
        }

        public UserName GetUserName()
        {
            return Query<UserName>(db => {
                return db.Table<UserName>().FirstOrDefault();
            });
        }

        public int InsertUserName(UserName userName)
        {
            int result = 0;

            Execute<UserName>(db => {
                result = db.Insert(userName);
            });
            
            return result;
        }

        public int DeleteUserName()
        {
            int result = 0;

            Execute<UserName>(db => {
                result = db.DeleteAll<UserName>();
            });

            return result;
        }

        public int SaveUserName(UserName input)
        {
            // Clearing first leaves a single user name row after the insert.
            DeleteUserName();
            return InsertUserName(input);
        }

        private IdentityConfiguration GetIdentityConfiguration(int customerID)
        {
            var configuration = Query<IdentityConfiguration>(db => {
                // Looks up the configuration row that belongs to this customer only.
                return db.Table<IdentityConfiguration>().FirstOrDefault(c => c.CustomerID == customerID);
            });

            if (configuration == null)
            {
                // One timestamp is used for both FirstLoginDate and LastModifiedDate.
                var now = DateTime.Now;

                // Ensures the Identity table under the lock; the IdentityConfiguration table
                // already exists from the query above.
                Execute<Identity>(db => {

                    configuration = new IdentityConfiguration()
                    {
                        CustomerID = customerID,
                        FirstLoginDate = now,
                        LastModifiedDate = now,
                        AllowActivityLogging = false,
                        AllowPushNotifications = true,
                        IsFirstLaunch = true
                    };

                    db.Insert(configuration);
                });
            }

            return configuration;
        }

        private int EnsureIdentityConfiguration(int customerID)
        {
            // Returns 1 when a configuration is found or created and 0 otherwise; the callers
            // shown ignore the value.
            var configuration = GetIdentityConfiguration(customerID);

            if (configuration == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        public void ToggleActivityLogging(bool enabled)
        {
            // Requires App.Identity to be set; the configuration is loaded or created for that
            // customer.
            var configuration = GetIdentityConfiguration(App.Identity.CustomerID);

            Execute<IdentityConfiguration>(db => {
                configuration.AllowActivityLogging = enabled;
                configuration.LastModifiedDate = DateTime.Now.ToUniversalTime();
                db.Update(configuration);
            });

            // Keeps the in-memory identity in step with the updated row.
            App.Identity.Configuration = configuration;
        }

        public void TogglePushNotifications(bool enabled)
        {
            var configuration = GetIdentityConfiguration(App.Identity.CustomerID);

            Execute<IdentityConfiguration>(db => {
                configuration.AllowPushNotifications = enabled;
                configuration.LastModifiedDate = DateTime.Now.ToUniversalTime();
                db.Update(configuration);
            });

            // Keeps the in-memory identity in step with the updated row.
            App.Identity.Configuration = configuration;
        }

        public void ToggleFirstLaunch(bool isFirstLaunch)
        {
            var configuration = GetIdentityConfiguration(App.Identity.CustomerID);

            Execute<IdentityConfiguration>(db => {
                configuration.IsFirstLaunch = isFirstLaunch;
                configuration.LastModifiedDate = DateTime.Now;
                db.Update(configuration);
            });

            // Keeps the in-memory identity in step with the updated row.
            App.Identity.Configuration = configuration;
        }

        public List<RecentActivityReportRecord> GetRecentReportActivity(int customerID)
        {
            return Query<RecentActivityReportRecord>(db => {
                // Where and the ordering run as SQL; GroupBy then runs in memory and keeps groups
                // in order of first appearance, so the most recently used distinct reports come
                // first. Example: rows A at 10:00, B at 9:00 and A at 8:00 yield A, then B. The
                // projected records carry no Date.
                return db.Table<RecentActivityReportRecord>()
                    .Where(c => c.CustomerID == customerID)
                    .OrderByDescending(c => c.Date)
                    .GroupBy(c => new { c.CustomerID, c.Name, c.Page })
                    .Select(d => new RecentActivityReportRecord()
                    {
                        CustomerID = d.Key.CustomerID,
                        Name = d.Key.Name,
                        Page = d.Key.Page
                    });
            });
        }

        public void InsertRecentReportActivity(int customerID, string name, Type pageType)
        {
            var record = new RecentActivityReportRecord()
            {
                CustomerID = customerID,
                Name = name,
                Page = pageType.AssemblyQualifiedName,
                Date = DateTime.Now.ToUniversalTime(),
            };

            Execute<RecentActivityReportRecord>(db => {
                db.Insert(record);
            });
        }

        public void PurgeRecentReportActivity(int customerID)
        {
            Execute<RecentActivityReportRecord>(db => {

                // Trims only when this customer has more than 100 rows: the customer's newest 100
                // stay and other customers' rows are untouched. For example, 130 rows leave 100.
                if (db.Table<RecentActivityReportRecord>().Count(c => c.CustomerID == customerID) > 100)
                {
                    foreach (var row in db.Table<RecentActivityReportRecord>().Where(c => c.CustomerID == customerID).OrderByDescending(c => c.Date).Skip(100).ToList())
                    {
                        db.Delete(row);
                    }
                }

            });
        }

        public int[] GetReadCompanyNewsItemIDs(int customerID)
        {
            return Query<CustomerCompanyNewsItem>(db => {
                // Where yields a TableQuery, so the list overload runs it inside the lock, and the
                // Select runs afterward on the list.
                return db.Table<CustomerCompanyNewsItem>().Where(c => c.CustomerID == customerID);
            }).Select(c => c.CompanyNewsItemID).ToArray();
        }

        public void MarkCompanyNewsItemIDAsRead(int customerID, int companyNewsItemID)
        {
            Execute<CustomerCompanyNewsItem>(db => {

                var record = db.Table<CustomerCompanyNewsItem>().FirstOrDefault(c => c.CustomerID == customerID && c.CompanyNewsItemID == companyNewsItemID);

                // Inserts only when this customer and item pair is absent, so marking an item
                // twice leaves one row.
                if (record == null)
                {
                    db.Insert(new CustomerCompanyNewsItem()
                    {
                        CustomerID = customerID,
                        CompanyNewsItemID = companyNewsItemID
                    });
                }

            });
        }
    }
}
