/*
 * A shipping method's id, its description and a decimal shipping amount.
 */
namespace ObbeTo.ResponseModels
{
    public class ShipMethodReply
    {
        public int ShipMethodId { get; set; }
        public string Description { get; set; }
        public decimal ShippingAmount { get; set; }
    }
}
