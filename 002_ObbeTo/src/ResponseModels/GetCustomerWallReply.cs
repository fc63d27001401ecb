/*
 * Wraps the customer wall as an array of CustomerWallItemReply entries.
 */
using ObbeTo.Shared;

namespace ObbeTo.ResponseModels
{
    public class GetCustomerWallReply
    {
        public CustomerWallItemReply[] CustomerWallItems { get; set; }

    }
}
