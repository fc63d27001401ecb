/*
 * Order status codes 0 to 10, set explicitly so reordering members keeps each number.
 */
namespace Mobile.Core.Models
{
    public enum ExigoOrderStatus
    {
        Incomplete = 0,
        Pending = 1,
        CCDeclined = 2,
        ACHDeclined = 3,
        Canceled = 4,
        CCPending = 5,
        ACHPending = 6,
        Accepted = 7,
        Printed = 8,
        Shipped = 9,
        PendingInventory = 10
    }
}
