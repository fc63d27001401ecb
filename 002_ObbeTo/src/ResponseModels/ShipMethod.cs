/*
 * Holds a shipping method's ID, description and decimal price, with its carrier nested as a
 * ShipCarrier.
 */
using ObbeTo.ResponseModels;

namespace ObbeTo.ResponseModels
{
    public class ShipMethod
    {
        public int ShipMethodID { get; set; }
        public string ShipMethodDescription { get; set; }
        public decimal Price { get; set; }
        public ShipCarrier ShipCarrier { get; set; }
    }
}
