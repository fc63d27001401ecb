namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A downline customer's progress toward the next rank, as in CustomerRankProgressReply.
    /// </summary>
    public class CustomerRankScoreReply
    {
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public int PaidRankId { get; set; }
        public string RankDescription { get; set; }
        public decimal Score { get; set; }
    }
}
