/*
 * Names an order by ID and the status to set on it.
 */
using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    public class ChangeOrderStatusMobileRequest
    {
        public int OrderId { get; set; }
        public OrderStatusType OrderStatus { get; set; }
    }
}
