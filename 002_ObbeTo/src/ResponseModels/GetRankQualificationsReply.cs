/*
 * Reports whether a customer qualifies for a rank, with optional previous and next ranks, a
 * decimal score, and per-requirement details grouped into legs.
 */
namespace ObbeTo.ResponseModels
{
    public class GetRankQualificationsReply
    {
        public int CustomerId { get; set; }
        public int RankId { get; set; }
        public string RankDescription { get; set; }
        public bool Qualifies { get; set; }
        /// <summary>
        /// Nullable, unlike Qualifies, so an override can be absent.
        /// </summary>
        public bool? QualifiesOverride { get; set; }
        public int? BackRankId { get; set; }
        public string BackRankDescription { get; set; }
        public int? NextRankId { get; set; }
        public string NextRankDescription { get; set; }
        public decimal Score { get; set; }
        /// <summary>
        /// Jagged array: each outer element holds its own array of qualification rows.
        /// </summary>
        public QualificationReply[][] PayeeQualificationLegs { get; set; }
    }

    public class QualificationReply
    {
        public string QualificationDescription { get; set; }
        /// <summary>
        /// Required and Actual are strings, so they arrive as display text rather than numbers.
        /// </summary>
        public string Required { get; set; }
        public string Actual { get; set; }
        public bool Qualifies { get; set; }
        public bool? QualifiesOverride { get; set; }
        public decimal Completed { get; set; }
        public decimal Weight { get; set; }
        public decimal Score { get; set; }
    }
}
