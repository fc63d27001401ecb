/*
 * Integer customer status IDs; zero is Deleted, so an unset int reads as Deleted.
 */
namespace Mobile.Core
{
    public static class CustomerStatuses
    {
        public const int Deleted = 0;
        public const int Active = 1;
        public const int Inactive = 2;
        public const int Cancelled = 3;
        public const int Terminated = 4;
    }
}
