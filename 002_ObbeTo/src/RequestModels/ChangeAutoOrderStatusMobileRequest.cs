/*
 * Names an auto order by ID and the status to set on it.
 */
using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    public class ChangeAutoOrderStatusMobileRequest
    {
        public int AutoOrderId { get; set; }
        public AutoOrderStatusType AutoOrderStatus { get; set; }
    }
}
