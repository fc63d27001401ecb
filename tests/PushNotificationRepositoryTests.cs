/*
 * Checks that reading push notifications drops any message older than the member's maximum age,
 * and fills in the default title for a message that has none.
 */
using System;
using System.IO;
using Mobile;
using Mobile.Core.Models;
using Mobile.Core.Repositories;
using Mobile.Core.Resources;
using Mobile.Core.Services;
using Mobile.Core.Services.PushNotification;
using Xunit;

namespace Mobile.Tests
{
    public class PushNotificationRepositoryTests
    {
        [Fact]
        public void ReadingDropsMessagesOlderThanTheMembersMaximumAge()
        {
            // Each run points the static database path at a new temporary file, so it starts with
            // an empty database.
            SqliteConnectionService.DatabasePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            App.Identity = new Identity { CustomerID = 7, Configuration = new IdentityConfiguration { MaxNotificationAge = TimeSpan.FromDays(2) } };
            var service = new SqliteConnectionService();

            using (var repository = new PushNotificationRepository(service))
            {
                repository.Put(new PushNotificationMessage { Message = "new" });
                using (var db = service.GetConnection())
                {
                    // This message is written straight through the connection, so it keeps its
                    // three-day-old date, which is older than the two-day limit.
                    db.Insert(new PushNotificationMessage { Message = "old", CreatedDate = DateTime.Now.AddDays(-3) });
                }

                var messages = repository.GetAll();

                var kept = Assert.Single(messages);
                Assert.Equal("new", kept.Message);
                Assert.Equal(Labels.PushNotificationDefaultTitle, kept.Title);
            }
        }
    }
}
