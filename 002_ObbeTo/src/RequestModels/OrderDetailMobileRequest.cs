/*
 * Describes one order line: an item code, a quantity, an optional parent item code, and nullable
 * overrides for price, taxable amount, shipping, business and commissionable volume, ten Other
 * fields and the description.
 */
using System;

namespace ObbeTo.RequestModels
{
    public class OrderDetailMobileRequest
    {
        public string ItemCode { get; set; }
        /// <summary>
        /// Quantity is a decimal rather than an int, so a value such as 1.5 can be sent.
        /// </summary>
        public Decimal Quantity { get; set; }

        public string ParentItemCode { get; set; }

        /// <summary>
        /// For each nullable override below, null means no override is given for that field.
        /// </summary>
        public decimal? PriceEachOverride { get; set; }
        public decimal? TaxableEachOverride { get; set; }
        public decimal? ShippingPriceEachOverride { get; set; }
        public decimal? BusinessVolumeEachOverride { get; set; }
        public decimal? CommissionableVolumeEachOverride { get; set; }
        public decimal? Other1EachOverride { get; set; }


        public decimal? Other2EachOverride { get; set; }
        public decimal? Other3EachOverride { get; set; }
        public decimal? Other4EachOverride { get; set; }
        public decimal? Other5EachOverride { get; set; }
        public decimal? Other6EachOverride { get; set; }
        public decimal? Other7EachOverride { get; set; }
        public decimal? Other8EachOverride { get; set; }
        public decimal? Other9EachOverride { get; set; }
        public decimal? Other10EachOverride { get; set; }
        public string DescriptionOverride { get; set; }
    }
}
