/*
 * Per-customer cart storage: GetItems takes a customer ID and an item type, Save and Delete take
 * item lists, and string Serialize and Deserialize are exposed.
 */
using Mobile.Core.Models;
using System.Collections.Generic;

namespace Mobile.Core.Repositories
{
    public interface IShoppingCartRepository
    {
        List<ShoppingCartItem> GetItems(int customerID, ShoppingCartItemType type);
        void SaveItems(int customerID, List<ShoppingCartItem> items);
        void DeleteItems(int customerID, List<ShoppingCartItem> items);

        string Serialize(object data);
        T Deserialize<T>(string data) where T : class;
    }
}
