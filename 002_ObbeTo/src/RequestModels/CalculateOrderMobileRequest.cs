/*
 * Bundles the inputs for calculating an order: order settings, a ship-to address, optional tax and
 * shipping overrides, and the item lines.
 */
using ObbeTo.Shared;

namespace ObbeTo.RequestModels
{
    public class CalculateOrderMobileRequest
    {
        public int OrderTypeId { get; set; }
        public OrderType OrderType { get; set; }
        public string CurrencyCode { get; set; }
        public int WarehouseId { get; set; }
        public int ShipMethodId { get; set; }
        public int PriceTypeId { get; set; }
        public bool ReturnShipMethods { get; set; }

        public string Address1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string County { get; set; }

        /// <summary>
        /// Both overrides are nullable, and null means no override value is given.
        /// </summary>
        public decimal? TaxRateOverride { get; set; }
        public decimal? ShippingAmountOverride { get; set; }

        public int? ReturnOrderId { get; set; }

        /// <summary>
        /// Each entry is one item line, and nothing here sets the array, so it stays null until
        /// assigned.
        /// </summary>
        public OrderDetailMobileRequest[] Details { get; set; }
    }
}
