/*
 * Filters for fetching customer wall items, and all three fields are optional.
 */
using System;

namespace ObbeTo.RequestModels
{
    public class GetCustomerWallMobileRequest
    {
        public int? WallItemId { get; set; }
        public DateTime? OlderThanEntryDate { get; set; }
        public int? BatchSize { get; set; }
    }
}
