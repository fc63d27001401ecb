/*
 * Lookup row pairing an order type id with its description.
 */
namespace ObbeTo.ResponseModels
{
    public class OrderTypeReply
    {
        public int OrderTypeID { get; set; }
        public string OrderTypeDescription { get; set; }
    }
}
