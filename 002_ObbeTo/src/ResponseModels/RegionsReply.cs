namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// One state or province of a country.
    /// </summary>
    public class RegionsReply
    {
        public string RegionCode { get; set; }
        public string RegionDescription { get; set; }
    }
}
