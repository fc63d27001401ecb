/*
 * Reads and writes shopping cart items in SQLite through the App.Sqlite Query and Execute helpers,
 * and turns data to and from JSON with embedded type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Models;
using Newtonsoft.Json;
using SQLite;

namespace Mobile.Core.Repositories
{
	public class ShoppingCartRepository : IShoppingCartRepository
	{
		public List<ShoppingCartItem> GetItems(int customerID, ShoppingCartItemType type)
		{
			// Returns only the items that match both this customer and this item type.
			return App.Sqlite.Query<ShoppingCartItem>(db =>
				db.Table<ShoppingCartItem>().Where(c => c.CustomerID == customerID && c.Type == type));
		}
		public void SaveItems(int customerID, List<ShoppingCartItem> items)
		{
			App.Sqlite.Execute<ShoppingCartItem>(db =>
			{
				foreach (ShoppingCartItem item in items)
				{
					// A zero quantity removes the item; any other quantity inserts it or replaces
					// the row with the same primary key.
					if (item.Quantity == 0) db.Delete(item);
					else db.InsertOrReplace(item);
				}
			});
		}
		public void DeleteItems(int customerID, List<ShoppingCartItem> items)
		{
			App.Sqlite.Execute<ShoppingCartItem>(db =>
			{
				foreach (ShoppingCartItem item in items)
				{
					db.Delete(item);
				}
			});
		}

		#region Serialization
		public string Serialize(object data)
		{
			// Uses the same settings as Deserialize, so type names written here can be read back.
			return JsonConvert.SerializeObject(data, new JsonSerializerSettings()
			{
				TypeNameHandling = TypeNameHandling.Objects,
				TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
			});
		}

		public T Deserialize<T>(string data)
			where T : class
		{
			// Null or empty input yields null.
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
	}
}
