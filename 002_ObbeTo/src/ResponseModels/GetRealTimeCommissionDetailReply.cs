/*
 * Wraps an array of CommissionDetailReply entries, which stays null until assigned.
 */
namespace ObbeTo.ResponseModels
{
    public class GetRealTimeCommissionDetailReply
    {
        public CommissionDetailReply[] CommissionDetails { get; set; }
    }
}
