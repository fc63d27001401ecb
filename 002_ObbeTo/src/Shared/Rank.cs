namespace ObbeTo.Shared
{
    public class Rank
    {
        public int RankID { get; set; }
        public string RankDescription { get; set; }

        /// <summary>
        /// Two Rank objects are equal when their RankID values match, whatever their descriptions;
        /// GetHashCode follows RankID to agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Rank;
            if (other != null)
                return other.RankID == this.RankID;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return RankID.GetHashCode();
        }
    }
}
