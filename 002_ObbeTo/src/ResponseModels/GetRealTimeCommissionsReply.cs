/*
 * Holds commissions as a three-level tree: the reply, one entry per customer and period carrying a
 * currency and total, and that entry's bonuses with their amounts.
 */
namespace ObbeTo.ResponseModels
{
    public class GetRealTimeComissionsReply
    {
        public CommissionReply[] Commissions { get; set; }
    }
    public class CommissionReply
    {
        public int CustomerId { get; set; }
        public int PeriodType { get; set; }
        public int PeriodId { get; set; }
        public string PeriodDescription { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Sent as its own field; nothing here ties it to the bonus amounts.
        /// </summary>
        public decimal CommissionTotal { get; set; }
        public CommissionBonusReply[] Bonuses { get; set; }
    }

    public class CommissionBonusReply
    {
        public int BonusId { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }
}
