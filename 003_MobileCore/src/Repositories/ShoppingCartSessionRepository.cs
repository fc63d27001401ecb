/*
 * Stores shopping cart sessions as rows keyed by the signed-in identity, the customer and the
 * session type, and rebuilds typed sessions from the stored data. Reading a session that has no
 * row creates one: any old row is cleared, and a new T is initialized and saved. Overloads without
 * a customer ID use App.Identity.CustomerID, and the sync methods wrap the async ones with
 * AsyncHelper.RunSync.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Helpers;

namespace Mobile.Core.Repositories
{
	public class ShoppingCartSessionRepository
	{
		#region GetSession
        public T GetCurrentSession<T>()
            where T : ShoppingCartSession, new()
        {
            return GetCurrentSession<T>(App.Identity.CustomerID);
        }

        public T GetCurrentSession<T>(int customerID)
            where T : ShoppingCartSession, new()
        {
            return AsyncHelper.RunSync<T>(() => GetCurrentSessionAsync<T>(customerID));
        }

        public async Task<T> GetCurrentSessionAsync<T>()
            where T : ShoppingCartSession, new()
        {
            return await GetCurrentSessionAsync<T>(App.Identity.CustomerID);
        }

        public async Task<T> GetCurrentSessionAsync<T>(int customerID)
            where T : ShoppingCartSession, new()
		{
            // A throwaway T is built only to read its Type, which selects the row for this session
            // kind.
            var type = (new T()).Type;
			var session = App.Sqlite.Query<ShoppingCartSession>(db =>
                db.Table<ShoppingCartSession>().FirstOrDefault(c => c.IdentityCustomerID == App.Identity.CustomerID && c.CustomerID == customerID && c.Type == type));

			if (session != null)
			{
				// The stored Data is parsed into T, rather than the base-class row being returned.
				return ShoppingCartSession.Parse<T>(session.Data);
			}

			return await CreateNewSessionAsync<T>(customerID);
		}

        public T CreateNewSession<T>(int customerID)
            where T : ShoppingCartSession, new()
        {
            return AsyncHelper.RunSync<T>(() => CreateNewSessionAsync<T>(customerID));
        }

        /// <summary>
        /// Clears the existing row first, then initializes the new T under a fresh ID, saves it and
        /// returns it.
        /// </summary>
        public async Task<T> CreateNewSessionAsync<T>(int customerID)
			where T : ShoppingCartSession, new()
		{
            await ClearSessionAsync<T>(customerID);

			var session = new T
			{
                ShoppingCartSessionID = Guid.NewGuid(),
                IdentityCustomerID = App.Identity.CustomerID,
                CustomerID = customerID
			};

			await session.InitializeAsync();
			await SaveSessionAsync<T>(session);

			return session;
		}

        public void ClearSession<T>(int customerID)
            where T : ShoppingCartSession, new()
        {
            AsyncHelper.RunSync(() => ClearSessionAsync<T>(customerID));
        }

		public async Task ClearSessionAsync<T>(int customerID)
			where T : ShoppingCartSession, new()
		{
            var type = (new T()).Type;

            App.Sqlite.Execute<ShoppingCartSession>(db =>
            {
                // Only the first matching row is deleted.
                var session = db.Table<ShoppingCartSession>().FirstOrDefault(c => c.IdentityCustomerID == App.Identity.CustomerID && c.CustomerID == customerID && c.Type == type);
                if (session != null)
                {
                    db.Delete(session);
                }
            });
		}
		#endregion

		#region SaveSession
		public void SaveSession<T>(T session)
			where T : ShoppingCartSession, new()
		{
            AsyncHelper.RunSync(() => SaveSessionAsync(session));
		}

		public async Task SaveSessionAsync<T>(T session)
			where T : ShoppingCartSession, new()
		{
			session.Serialize();

            App.Sqlite.Execute<ShoppingCartSession>(db =>
            {
                // session.Serialize runs before this write, and the row goes into the
                // ShoppingCartSession table whatever T is.
                db.InsertOrReplace(session, typeof(ShoppingCartSession));
            });
		}
		#endregion
	}
}
