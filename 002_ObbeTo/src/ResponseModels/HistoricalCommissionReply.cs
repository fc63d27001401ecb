using ObbeTo.Shared;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A paid commission run; its bonuses are fetched by CommissionRunID.
    /// </summary>
    public class HistoricalCommissionReply
    {
        public int CommissionRunID { get; set; }
        public int CustomerID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
        public Period Period { get; set; }
        public CommissionBonus[] Bonuses { get; set; }
    }
}
