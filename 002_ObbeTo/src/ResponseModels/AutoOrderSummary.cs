/*
 * Carries one summary row for a customer's recurring order: money and volume totals, detail count,
 * nullable next run date, and frequency given both as an ID and as a nested type object.
 */
using ObbeTo.ResponseModels;
using System;

namespace ObbeTo.ResponseModels
{
    public class AutoOrderSummary
    {
        public int CustomerID { get; set; }
        public int AutoOrderID { get; set; }
        public string AutoOrderDescription { get; set; }
        public int FrequencyTypeID { get; set; }
        public AutoOrderFrequencyType FrequencyType { get; set; }
        public DateTime? NextRunDate { get; set; }
        public decimal Total { get; set; }
        public decimal BusinessVolumeTotal { get; set; }
        public decimal CommissionableVolumeTotal { get; set; }
        public int DetailCount { get; set; }
        public bool IsVirtualAutoOrder { get; set; }
    }
}
