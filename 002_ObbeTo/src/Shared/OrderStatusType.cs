/*
 * Order states with explicit values, so stored numbers keep their meaning if entries are
 * reordered.
 */
namespace ObbeTo.Shared
{
    public enum OrderStatusType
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
        /// <summary>
        /// PendingInventory is 10 and is the highest value defined.
        /// </summary>
        PendingInventory = 10,
    }
}
