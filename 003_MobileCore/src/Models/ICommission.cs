/*
 * Commission totals for one customer: currency, total, period and bonus array; Type is get-only,
 * the rest settable.
 */
using CommissionBonus = ObbeTo.Shared.CommissionBonus;
using Period = ObbeTo.Shared.Period;

namespace Mobile.Core.Models
{
    public interface ICommission
    {
        int CustomerID { get; set; }
        string CurrencyCode { get; set; }
        decimal Total { get; set; }
        Period Period { get; set; }
        CommissionBonus[] Bonuses { get; set; }
        string Type { get; }
    }
}
