/*
 * Holds a bonus ID, its description and a decimal amount.
 */
namespace ObbeTo.Shared
{
    public class CommissionBonus
    {
        public int BonusID { get; set; }
        public string BonusDescription { get; set; }
        public decimal Amount { get; set; }
    }
}
