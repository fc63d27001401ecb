/*
 * Lookup row pairing an order status id with its description.
 */
namespace ObbeTo.ResponseModels
{
    public class OrderStatus
    {
        public int OrderStatusID { get; set; }
        public string OrderStatusDescription { get; set; }
    }
}
