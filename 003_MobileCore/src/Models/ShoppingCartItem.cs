/*
 * A cart line stored through SQLite under a Guid primary key; if no key was set, one is created
 * the first time ID is read. Equals treats two lines as the same when their IDs match, or else
 * when the item ID, codes, kit category, type and role all match. Quantity and CustomerID are left
 * out of that comparison, which is how the cart merges repeated additions.
 */
using System;
using Mobile.Core.Services;
using SQLite;

namespace Mobile.Core.Models
{
	public class ShoppingCartItem : IShoppingCartItem, ISqliteModel
	{
		// Properties
		public int CustomerID { get; set; }
		[PrimaryKey]
		public Guid ID
		{
			get
			{
				if (this._id == Guid.Empty)
				{
					this._id = Guid.NewGuid();
				}

				return this._id;
			}
			set
			{
				this._id = value;
			}
		}
		private Guid _id { get; set; }
		public int ItemID { get; set; }
		public string ItemCode { get; set; }
		public decimal Quantity { get; set; }
		public string ParentItemCode { get; set; }
		public string GroupMasterItemCode { get; set; }
		public string DynamicKitCategory { get; set; }
		public ShoppingCartItemType Type { get; set; }
		public ShoppingCartItemRole Role { get; set; }
		
		// Methods
		public override bool Equals(Object obj)
		{
			// Throws an error;
			// needed for Android
			if (obj.GetType() != this.GetType())
			{
				return false;					
			}

			var item = (ShoppingCartItem) obj;
				
			if (item.ID == this.ID)
			{
				return true;
			}

			return (
				item.ItemID == this.ItemID
				&& item.ItemCode == this.ItemCode
				&& item.ParentItemCode == this.ParentItemCode
				&& item.GroupMasterItemCode == this.GroupMasterItemCode
				&& item.DynamicKitCategory == this.DynamicKitCategory
				&& item.Type == this.Type
				&& item.Role == this.Role
			);
		}
	}
}
