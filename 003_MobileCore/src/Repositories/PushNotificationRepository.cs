/*
 * Stores push notification messages in a local SQLite table and keeps that table within an age
 * limit and a count limit. Every read, write and delete goes through one static lock that all
 * instances share. Put stamps and titles a message, inserts it and then prunes the table. GetAll
 * prunes first and then returns what is left, newest first. ReadLastMessage hands back the newest
 * unread message and marks every unread message as read in the same step.
 */
namespace Mobile.Core.Repositories
{
    using Mobile.Core.Services;
    using Mobile.Core.Services.PushNotification;
    using Mobile.Core.Resources;
    using Newtonsoft.Json;
    using SQLite;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class PushNotificationRepository : IDisposable
    {
        /// <summary>
        /// Comes from the injected ISqliteService, is opened in the constructor and is closed and
        /// disposed by Dispose.
        /// </summary>
        SQLiteConnection database;

        /// <summary>
        /// The most rows DeleteMoreThan keeps when DeleteOldMessages prunes the table.
        /// </summary>
        private const int MAX_MESSAGE_COUNT = 50;
        private const string BusinessActivitiesIdentifier = "%BA%";

        /// <summary>
        /// The lock is static, so it serializes table access across every repository instance, not
        /// just within one.
        /// </summary>
        static object locker = new object();

        public PushNotificationRepository(ISqliteService service)
        {
            this.database = service.GetConnection();
            // sqlite-net creates the table if it is missing, so every later query can assume it
            // exists.
            this.database.CreateTable<PushNotificationMessage>();
        }

        public List<PushNotificationMessage> GetAll()
        {
            // Pruning runs before the read, so the caller never sees expired rows or rows beyond
            // the cap.
            DeleteOldMessages();
            var notifications = new List<PushNotificationMessage>();
            lock (locker)
            {
                notifications = this.database.Table<PushNotificationMessage>().OrderByDescending(m => m.CreatedDate).ToList();
            }
            return notifications;
        }

        public bool ReadLastMessage(out PushNotificationMessage message)
        {
            message = null;
            var notifications = new List<PushNotificationMessage>();
            lock (locker)
            {
                // Every unread row is marked read, not only the one returned. A second call
                // returns false until Put adds a new message.
                notifications = this.database.Table<PushNotificationMessage>().Where(m => m.Read != true).OrderByDescending(m => m.CreatedDate).ToList();
                if (notifications.Any())
                {
                    message = notifications.FirstOrDefault();
                    foreach (var notification in notifications)
                    {
                        notification.Read = true;
                        database.Update(notification);
                    }
                }
            }
            return message != null;
        }

        private void SetDefaults(PushNotificationMessage message)
        {
            // Local time, which DeleteOlderThan compares against.
            message.CreatedDate = DateTime.Now;
            message.Read = false;
            // Any Title the caller set is overwritten. Only orderAction gets its own title, and
            // every other type shares the default.
            switch (message.MessageActionType)
            {
                case MessageActionType.orderAction:
                    message.Title = Labels.PushNotificationOrderTitle;
                    break;
                default:
                    message.Title = Labels.PushNotificationDefaultTitle;
                    break;
            }
        }

        public void Put(PushNotificationMessage message)
        {
            SetDefaults(message);
            lock (locker)
            {
                this.database.Insert(message);
                // Monitor locks are reentrant, so the nested locks taken by DeleteOlderThan and
                // DeleteMoreThan do not deadlock here.
                DeleteOldMessages();
            }
        }

        public int DeleteOldMessages()
        {
            int count = 0;
            // The age limit runs before the count limit. Example: with 60 rows of which 5 are too
            // old, 5 are deleted, then 5 more of the remaining 55, and 10 is returned.
            count += DeleteOlderThan(App.Identity.Configuration.MaxNotificationAge);
            count += DeleteMoreThan(MAX_MESSAGE_COUNT);
            return count;
        }

        public bool Delete(int id)
        {
            lock (locker)
            {
                var message = this.database.Table<PushNotificationMessage>().FirstOrDefault(c => c.Id == id);
                // An unknown id deletes nothing and returns false.
                if (message == null) { return false; }
                this.database.Delete(message);
                return true;
            }
        }

        public int DeleteOlderThan(TimeSpan age)
        {
            var count = 0;
            lock (locker)
            {
                // The cutoff is built from DateTime.Now, to match how SetDefaults stamps
                // CreatedDate. Mixing in UTC would shift the age. It is computed before the query,
                // which cannot translate date arithmetic.
                var cutoff = DateTime.Now - age;
                // The query is materialized into a list before deleting, so the deletes do not run
                // against an open query.
                var expired = this.database.Table<PushNotificationMessage>().Where(m => m.CreatedDate < cutoff).ToList();
                count = expired.Count();
                foreach (var message in expired)
                {
                    this.database.Delete(message);
                }
            }
            return count;
        }

        public int DeleteMoreThan(int max)
        {
            // The rows are read, newest first, before any is deleted.
            var count = 0;
            lock (locker)
            {
                var messages = this.database.Table<PushNotificationMessage>().OrderByDescending(m => m.CreatedDate).ToList();
                foreach (PushNotificationMessage message in messages)
                {
                    // The post-increment keeps positions 0 through max-1, which is max rows. With
                    // max 50, the 51st row is the first deleted.
                    if (count++ >= max)
                    {
                        database.Delete(message);
                    }
                }
            }
            // The number of rows deleted, as DeleteOlderThan returns.
            return Math.Max(0, count - max);
        }

        public void DeleteAll()
        {
            lock (locker)
            {
                // Clears the whole table, read or not.
                this.database.DeleteAll<PushNotificationMessage>();
            }
        }

        /// <summary>
        /// Type names are written for objects, so Deserialize can rebuild the concrete types.
        /// Assemblies are named in their short form.
        /// </summary>
        public virtual string Serialize(object data)
        {
            return JsonConvert
                .SerializeObject(data,
                                 new JsonSerializerSettings
                                 {
                                     TypeNameHandling = TypeNameHandling.Objects,
                                     TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple,
                                 });
        }
        public virtual T Deserialize<T>(string data) where T : class
        {
            // A null or empty string yields null, not an exception.
            if (!string.IsNullOrEmpty(data))
            {
                return JsonConvert
                    .DeserializeObject<T>(data,
                                          new JsonSerializerSettings
                                          {
                                              TypeNameHandling = TypeNameHandling.Objects,
                                              TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                                          });
            }
            return default(T);
        }

        public void Dispose()
        {
            // The connection is closed and then disposed, so the repository cannot be used
            // afterwards.
            this.database.Close();
            this.database.Dispose();
        }
    }
}
