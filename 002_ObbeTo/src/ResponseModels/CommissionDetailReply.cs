namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// One line of a real-time bonus: what a downline customer's volume earned.
    /// </summary>
    public class CommissionDetailReply
    {
        public int FromCustomerId { get; set; }
        public string FromCustomerName { get; set; }
        public int Level { get; set; }
        public decimal SourceAmount { get; set; }
        public decimal Percentage { get; set; }
        public decimal CommissionAmount { get; set; }
    }
}
