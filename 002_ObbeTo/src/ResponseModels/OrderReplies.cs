using ObbeTo.Shared;
using System;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// Totals of a priced, unsaved order. ShipMethods is filled only when the request asked for
    /// them (ReturnShipMethods).
    /// </summary>
    public class CalculateOrderReply : ApiResponse
    {
        public decimal SubTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal Total { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public ShipMethod[] ShipMethods { get; set; }
    }

    /// <summary>
    /// Id of the order created; it is then paid with the payment calls, which take an OrderId.
    /// </summary>
    public class CreateOrderReply : ApiResponse
    {
        public int OrderId { get; set; }
    }

    public class CreateAutoOrderReply : ApiResponse
    {
        public int AutoOrderId { get; set; }
    }

    /// <summary>
    /// One order with its lines.
    /// </summary>
    public class OrderReply
    {
        public int OrderID { get; set; }
        public int CustomerID { get; set; }
        public DateTime OrderDate { get; set; }
        public OrderStatusType OrderStatus { get; set; }
        public OrderType OrderType { get; set; }
        public string CurrencyCode { get; set; }
        public int ShipMethodID { get; set; }
        public string TrackingNumber { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ShippingTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal Total { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public OrderDetailReply[] Details { get; set; }

        /// <summary>
        /// Where the order ships, and the ship method with its carrier.
        /// </summary>
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public ShipMethod ShipMethod { get; set; }
    }

    public class OrderDetailReply
    {
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal Quantity { get; set; }
        public decimal PriceEach { get; set; }
        public decimal PriceTotal { get; set; }
    }

    /// <summary>
    /// One line of the order history.
    /// </summary>
    public class OrderSummaryReply
    {
        public int OrderID { get; set; }
        public DateTime OrderDate { get; set; }
        public OrderStatusType OrderStatus { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// One auto order (autoship) with its lines; NextRunDate is null when no run is scheduled.
    /// </summary>
    public class AutoOrderReply
    {
        public int AutoOrderID { get; set; }
        public int CustomerID { get; set; }
        public string AutoOrderDescription { get; set; }
        public AutoOrderStatusType AutoOrderStatus { get; set; }
        public int FrequencyTypeID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? NextRunDate { get; set; }
        public string CurrencyCode { get; set; }
        public int ShipMethodID { get; set; }
        public decimal Total { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public OrderDetailReply[] Details { get; set; }
    }
}
