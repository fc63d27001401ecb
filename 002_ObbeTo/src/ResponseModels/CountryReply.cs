/*
 * Holds a country code, its description and an integer sort position.
 */
namespace ObbeTo.ResponseModels
{
    public class CountryReply
    {
        public string CountryCode { get; set; }
        public string CountryDescription { get; set; }
        public int SortOrder { get; set; }
    }
}
