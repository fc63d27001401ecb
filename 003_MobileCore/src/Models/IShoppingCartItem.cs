/*
 * Cart line with its own Guid ID, separate from the catalog ItemID and ItemCode; Quantity is
 * decimal, and Type and Role classify the line.
 */
using System;

namespace Mobile.Core.Models
{
    public interface IShoppingCartItem
    {
        Guid ID { get; set; }

        int ItemID { get; set; }
        string ItemCode { get; set; }

        decimal Quantity { get; set; }
        string ParentItemCode { get; set; }
        string GroupMasterItemCode { get; set; }
        string DynamicKitCategory { get; set; }

        ShoppingCartItemType Type { get; set; }
        ShoppingCartItemRole Role { get; set; }
    }
}
