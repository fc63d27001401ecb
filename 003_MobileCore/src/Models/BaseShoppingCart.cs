/*
 * Keeps a customer's cart items for one item type in memory, loading them from a repository the
 * first time Items or ItemList is read and writing them back on SaveChanges. Add merges into a
 * matching item or appends a new one, and the Remove and Clear overloads all end up in the
 * single-item Remove or in ClearItems. Every change is wrapped in an "-ing" event and an "-ed"
 * event. The list itself is changed only through the virtual AddItem, UpdateItem, RemoveItem and
 * ClearItems methods, so a subclass can change what adding, merging or removing means. Matches are
 * found with ShoppingCartItem.Equals, not by reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using Mobile.Core.Repositories;

namespace Mobile.Core.Models
{
	public abstract class BaseShoppingCart : IShoppingCart<ShoppingCartItem>
	{
		// Properties
		protected int _customerID { get; set; }
		protected ShoppingCartItemType _type { get; set; }
		protected IShoppingCartRepository _repository { get; set; }
		
		/// <summary>
		/// Instead of accessing this property directly, use Items.
		/// </summary>
		private List<ShoppingCartItem> _items;
		
		// Constructor
		protected BaseShoppingCart() { }
		protected BaseShoppingCart(int customerID, ShoppingCartItemType type, IShoppingCartRepository repository)
		{
			// Set data
			this._customerID = customerID;
			this._type = type;
			this._repository = repository;
		}

		// Methods (public)
		public int CustomerID { get { return this._customerID; } }
		public ShoppingCartItemType Type { get { return this._type; } }
		
		public IEnumerable<ShoppingCartItem> Load()
		{
			// _items is made non-null before ItemsLoading fires, so a handler that reads Items or
			// ItemList gets the current or an empty list and does not start Load again.
			this._items = this._items ?? new List<ShoppingCartItem>();

			// Fire loading
			this.OnItemsLoading(new ShoppingCartEventArgs(this._items));
			
			// Load
			this._items = this._repository.GetItems(
				customerID: this._customerID
				, type: this._type
			) ?? new List<ShoppingCartItem>();

			// Fire loaded
			this.OnItemsLoaded(new ShoppingCartEventArgs(this._items));

			// This is the cart's own list, not a copy, and it is never null because a null from
			// GetItems became an empty list.
			return this._items;
		}
		
		public void Add(ShoppingCartItem item)
		{
			// Equals counts an item as a match if its ID is the same or its identifying fields are
			// the same, so a new instance can merge into an existing line; only the first match is
			// used.
			var existingItem = this.ItemList.FirstOrDefault(c =>
				c.Equals(item)
			);

			if (existingItem != null)
			{
				// A non-zero quantity merges into the match and a zero quantity removes it; for
				// example, an existing 2 plus an incoming 3 gives 5, and an incoming -1 gives 1.
				if (item.Quantity != 0)
				{
					// Item already exists, merge/update
					// Fire updating
					this.OnItemUpdating(new ShoppingCartItemEventArgs(item, this.ItemList));
				
					// The events around this call carry the incoming item, not the existing item
					// that holds the merged quantity.
					this.UpdateItem(existingItem, item, this.ItemList);

					// Fire updated
					this.OnItemUpdated(new ShoppingCartItemEventArgs(item, this.ItemList));
				}
				else
				{
					// Quantity was zero
					// Remove this item, if it exists
					this.Remove(existingItem);
				}
			}
			else
			{
				// A new item with quantity 0 is dropped, and no event fires for it.
				if (item.Quantity != 0)
				{
					// Item doesn't exists, so add it
					// Fire adding
					this.OnItemAdding(new ShoppingCartItemEventArgs(item, this.ItemList));
				
					// The caller's instance itself is stored, so later changes to that object show
					// up in the cart.
					this.AddItem(item, this.ItemList);
				
					// Fire added
					this.OnItemAdded(new ShoppingCartItemEventArgs(item, this.ItemList));
				}
			}
		}
		/// <summary>
		/// Items are added one at a time, so equal items within the input merge with each other.
		/// </summary>
		public void Add(IEnumerable<ShoppingCartItem> items)
		{
			foreach (var item in items)
			{
				this.Add(item);
			}
		}

		public void Remove(ShoppingCartItem item)
		{
			// Matches are copied with ToList first, so RemoveItem can change the list during the
			// loop; several entries can match one item.
			var items = this.ItemList
				.Where(c => c.Equals(item))
				.ToList();

			foreach (var existingItem in items)
			{
				// Fire removing
				this.OnItemRemoving(new ShoppingCartItemEventArgs(existingItem, this.ItemList));
				
				this.RemoveItem(existingItem, this.ItemList);
					
				// Fire removed
				this.OnItemRemoved(new ShoppingCartItemEventArgs(existingItem, this.ItemList));
			}

			// ItemsCleared also fires when nothing matched and the list was already empty; if an
			// override leaves removed items in the list, the count does not drop here.
			if (this.ItemList.Count == 0)
			{
				// Fire cleared
				this.OnItemsCleared(new ShoppingCartEventArgs(this.ItemList));
			}
		}
		/// <summary>
		/// Each item with this ID goes through Remove(item), which matches by Equals, so items with
		/// other IDs but the same fields are removed too.
		/// </summary>
		public void Remove(Guid id)
		{
			var items = this.ItemList
				.Where(c => c.ID == id)
				.ToList();

			foreach (var item in items)
			{
				this.Remove(item);
			}
		}
		public void Remove(IEnumerable<ShoppingCartItem> items)
		{
			foreach (var item in items)
			{
				this.Remove(item);
			}
		}
		/// <summary>
		/// The filter is copied into a list before removing, so the sequence being read is not the
		/// list being changed.
		/// </summary>
		public void Remove(ShoppingCartItemType type)
		{
			this.Remove(this.ItemList
				.Where(c => c.Type == type)
				.ToList()
			);
		}
		public void Remove(ShoppingCartItemRole role)
		{
			this.Remove(this.ItemList
				.Where(c => c.Role == role)
				.ToList()
			);
		}
		public void Remove(ShoppingCartItemType type, ShoppingCartItemRole role)
		{
			this.Remove(this.ItemList
				.Where(c => c.Type == type && c.Role == role)
				.ToList()
			);
		}

		/// <summary>
		/// Only the two clear events fire here; per-item events happen only if a ClearItems
		/// override raises them.
		/// </summary>
		public void Clear()
		{
			// Fire clearing
			this.OnItemsClearing(new ShoppingCartEventArgs(this.ItemList));

			this.ClearItems(this.ItemList);
			
			// Fire cleared
			this.OnItemsCleared(new ShoppingCartEventArgs(this.ItemList));
		}
		
		public void SaveChanges()
		{
			// If validation fails, nothing is saved and no event fires; the default check fails on
			// an empty cart, so an emptied cart is not written by default.
			if (this.OnValidateShoppingCart(this.ItemList))
			{
				this.OnShoppingCartSaving(new ShoppingCartEventArgs(this.ItemList));
				
				// Only the customer ID is passed to the repository, not the cart type.
				this._repository.SaveItems(this._customerID, this.ItemList);

				// Fire saved
				this.OnShoppingCartSaved(new ShoppingCartEventArgs(this.ItemList));
			}
		}

		public override string ToString()
		{
			// Reading ItemList here loads the items first if they have not been loaded yet.
			return this._repository.Serialize(this.ItemList);
		}

		// Methods (protected override)
		protected virtual void AddItem(ShoppingCartItem item, List<ShoppingCartItem> items)
		{
			items.Add(item);
		}
		protected virtual void UpdateItem(ShoppingCartItem existingItem, ShoppingCartItem newItem, List<ShoppingCartItem> items)
		{
			// Only Quantity carries over from the incoming item; its other fields are dropped.
			existingItem.Quantity += newItem.Quantity;
		}
		protected virtual void RemoveItem(ShoppingCartItem item, List<ShoppingCartItem> items)
		{
			// List.Remove uses the overridden Equals, so it deletes the first entry that equals
			// item.
			items.Remove(item);
		}
		protected virtual void ClearItems(List<ShoppingCartItem> items)
		{
			items.Clear();
		}

		#region Properties
		/// <summary>
		/// Reading Items loads the list on first access; the protected setter stores a copy, so
		/// later changes to the passed sequence do not affect the cart.
		/// </summary>
		public IEnumerable<ShoppingCartItem> Items
		{
			get
			{
				if (this._items == null)
				{
					this.Load();
				}

				return this._items;
			}
			protected set
			{
				this._items = value.ToList();
			}
		}
		protected List<ShoppingCartItem> ItemList
		{
			get
			{
				if (this._items == null)
				{
					this.Load();
				}

				return this._items;
			}
			// The reference is stored as given; setting null makes the next read call Load again.
			set
			{
				this._items = value;
			}
		}
		#endregion

		#region Events
		#region ItemsLoading
		/// <summary>
		/// Each On... method below raises its event only when it has subscribers; overrides should
		/// call the base method or the event will not fire.
		/// </summary>
		public event EventHandler<ShoppingCartEventArgs> ItemsLoading;
		
		protected virtual void OnItemsLoading(ShoppingCartEventArgs e)
		{
			if (this.ItemsLoading != null)
			{
				this.ItemsLoading(this, e);
			}
		}
		#endregion
		#region ItemsLoaded
		public event EventHandler<ShoppingCartEventArgs> ItemsLoaded;
		
		protected virtual void OnItemsLoaded(ShoppingCartEventArgs e)
		{
			if (this.ItemsLoaded != null)
			{
				this.ItemsLoaded(this, e);
			}
		}
		#endregion
		#region ItemAdding
		public event EventHandler<ShoppingCartItemEventArgs> ItemAdding;
		
		protected virtual void OnItemAdding(ShoppingCartItemEventArgs e)
		{
			if (this.ItemAdding != null)
			{
				this.ItemAdding(this, e);
			}
		}
		#endregion
		#region ItemAdded
		public event EventHandler<ShoppingCartItemEventArgs> ItemAdded;
		
		protected virtual void OnItemAdded(ShoppingCartItemEventArgs e)
		{
			if (this.ItemAdded != null)
			{
				this.ItemAdded(this, e);
			}
		}
		#endregion
		#region ItemUpdating
		public event EventHandler<ShoppingCartItemEventArgs> ItemUpdating;
		
		protected virtual void OnItemUpdating(ShoppingCartItemEventArgs e)
		{
			if (this.ItemUpdating != null)
			{
				this.ItemUpdating(this, e);
			}
		}
		#endregion
		#region ItemUpdated
		public event EventHandler<ShoppingCartItemEventArgs> ItemUpdated;
		
		protected virtual void OnItemUpdated(ShoppingCartItemEventArgs e)
		{
			if (this.ItemUpdated != null)
			{
				this.ItemUpdated(this, e);
			}
		}
		#endregion
		#region ItemRemoving
		public event EventHandler<ShoppingCartItemEventArgs> ItemRemoving;
		
		protected virtual void OnItemRemoving(ShoppingCartItemEventArgs e)
		{
			if (this.ItemRemoving != null)
			{
				this.ItemRemoving(this, e);
			}
		}
		#endregion
		#region ItemRemoved
		public event EventHandler<ShoppingCartItemEventArgs> ItemRemoved;
		
		protected virtual void OnItemRemoved(ShoppingCartItemEventArgs e)
		{
			if (this.ItemRemoved != null)
			{
				this.ItemRemoved(this, e);
			}
		}
		#endregion
		#region ItemsClearing
		public event EventHandler<ShoppingCartEventArgs> ItemsClearing;
		
		protected virtual void OnItemsClearing(ShoppingCartEventArgs e)
		{
			if (this.ItemsClearing != null)
			{
				this.ItemsClearing(this, e);
			}
		}
		#endregion
		#region ItemsCleared
		public event EventHandler<ShoppingCartEventArgs> ItemsCleared;

		protected virtual void OnItemsCleared(ShoppingCartEventArgs e)
		{
			if (this.ItemsCleared != null)
			{
				this.ItemsCleared(this, e);
			}
		}
		#endregion
		#region ShoppingCartSaving
		public event EventHandler<ShoppingCartEventArgs> ShoppingCartSaving;
		protected virtual void OnShoppingCartSaving(ShoppingCartEventArgs e)
		{
			if (this.ShoppingCartSaving != null)
			{
				this.ShoppingCartSaving(this, e);
			}
		}
		#endregion
		#region ShoppingCartSaved
		public event EventHandler<ShoppingCartEventArgs> ShoppingCartSaved;

		protected virtual void OnShoppingCartSaved(ShoppingCartEventArgs e)
		{
			if (this.ShoppingCartSaved != null)
			{
				this.ShoppingCartSaved(this, e);
			}
		}
		#endregion
		#region ValidateShoppingCart
		/// <summary>
		/// Returning false skips the repository write and both save events.
		/// </summary>
		protected virtual bool OnValidateShoppingCart(IEnumerable<ShoppingCartItem> items)
		{
			// Default validation is to check if cart has any items
			return items.Any();
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Item is the item being acted on; Items is the cart's list itself, so handlers see it as it
	/// is when they run, not a snapshot.
	/// </summary>
	public class ShoppingCartItemEventArgs : EventArgs
	{
		public ShoppingCartItemEventArgs() { }
		public ShoppingCartItemEventArgs(ShoppingCartItem item, IEnumerable<ShoppingCartItem> items)
		{
			this.Item = item;
			this.Items = items;
		}

		public ShoppingCartItem Item { get; set; }
		public IEnumerable<ShoppingCartItem> Items { get; set; }
	}
	/// <summary>
	/// Items is the cart's list itself, not a copy taken when the event was raised.
	/// </summary>
	public class ShoppingCartEventArgs : EventArgs
	{
		public ShoppingCartEventArgs() { }
		public ShoppingCartEventArgs(IEnumerable<ShoppingCartItem> items)
		{
			this.Items = items;
		}

		public IEnumerable<ShoppingCartItem> Items { get; set; }
	}
}
