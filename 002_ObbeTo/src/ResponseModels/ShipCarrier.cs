/*
 * Holds a carrier's numeric ID and description, nested inside ShipMethod.
 */
namespace ObbeTo.ResponseModels
{
    public class ShipCarrier
    {
        public int ShipCarrierID { get; set; }
        public string ShipCarrierDescription { get; set; }
    }
}
