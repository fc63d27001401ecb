using ObbeTo.ResponseModels;
using CommissionBonus = ObbeTo.Shared.CommissionBonus;
using Period = ObbeTo.Shared.Period;

namespace Mobile.Core.Models
{
    /// <summary>
    /// The commission of the running period, still changing.
    /// </summary>
    public class RealTimeCommission : ICommission
    {
        public int CustomerID { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
        public Period Period { get; set; }
        public CommissionBonus[] Bonuses { get; set; }
        public string Type { get { return "RealTime"; } }
    }

    /// <summary>
    /// The commission of a closed period, paid in a commission run.
    /// </summary>
    public class HistoricalCommission : HistoricalCommissionReply, ICommission
    {
        public string Type { get { return "Historical"; } }
    }

    public class HistoricalCommissionBonus : CommissionBonus
    {
        public int CommissionRunID { get; set; }
    }
}
