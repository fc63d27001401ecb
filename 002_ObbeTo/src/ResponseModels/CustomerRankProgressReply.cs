/*
 * Holds one customer's paid rank ID with its description, a decimal score and a badge string.
 */
namespace ObbeTo.ResponseModels
{
    public class CustomerRankProgressReply
    {
        public int CustomerId { get; set; }
        public int PaidRankId { get; set; }
        public string RankDescription { get; set; }
        public decimal Score { get; set; }
        public string Badge { get; set; }
    }
}
