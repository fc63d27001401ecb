namespace Mobile.Core.Models
{
    /// <summary>
    /// The API's rank, with the placeholder shown before a rank is loaded.
    /// </summary>
    public class Rank : ObbeTo.Shared.Rank
    {
        public static Rank Default
        {
            get { return new Rank { RankID = 0, RankDescription = string.Empty }; }
        }
    }
}
