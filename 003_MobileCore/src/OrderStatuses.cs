/*
 * Integer order status IDs 0 through 10; they match TeltaLor.WebService.OrderStatusType
 * one-to-one, whose members take the same numbers by position.
 */
namespace Mobile.Core
{
    public static class OrderStatuses
    {
        public const int Incomplete = 0;
        public const int Pending = 1;
        public const int CCDeclined = 2;
        public const int ACHDeclined = 3;
        public const int Cancelled = 4;
        public const int CCPending = 5;
        public const int ACHPending = 6;
        public const int Accepted = 7;
        public const int Printed = 8;
        public const int Shipped = 9;
        public const int PendingInventory = 10;
    }
}
