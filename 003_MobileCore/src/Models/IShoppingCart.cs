/*
 * Cart of items constrained to IShoppingCartItem, with single and batch Add and Remove, Clear, and
 * a separate SaveChanges call.
 */
using System.Collections.Generic;

namespace Mobile.Core.Models
{
    public interface IShoppingCart<TItem> where TItem : IShoppingCartItem
    {
        IEnumerable<TItem> Items { get; }

        void Add(TItem item);
        void Add(IEnumerable<TItem> items);

        void Remove(TItem item);
        void Remove(IEnumerable<TItem> items);

        void Clear();

        void SaveChanges();
    }
}
