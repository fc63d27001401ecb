using ObbeTo.ResponseModels;

namespace Mobile.Core.Models
{
    /// <summary>
    /// How far a member is toward a rank, Progress from 0 to 100.
    /// </summary>
    public class CustomerRankProgress
    {
        public string RankDescription { get; set; }
        public decimal Progress { get; set; }
        public string Badge { get; set; }
    }

    public class CustomerRankQualification : GetRankQualificationsReply
    {
    }

    public class CustomerRankScore : CustomerRankScoreReply
    {
    }
}
