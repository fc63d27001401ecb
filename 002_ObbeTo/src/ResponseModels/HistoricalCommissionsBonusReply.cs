/*
 * Holds one bonus amount for a customer within a commission run, with the bonus ID and
 * description.
 */
namespace ObbeTo.ResponseModels
{
    public class HistoricalCommissionsBonusReply
    {
        public int CustomerId { get; set; }
        public int CommissionRunId { get; set; }
        public int BonusId { get; set; }
        public string BonusDescription { get; set; }
        public decimal Amount { get; set; }
    }
}
