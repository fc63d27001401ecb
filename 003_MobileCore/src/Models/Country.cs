using System.Collections.Generic;

namespace Mobile.Core.Models
{
    /// <summary>
    /// The API's country reply under the app's name.
    /// </summary>
    public class Country : ObbeTo.ResponseModels.CountryReply
    {
    }

    public class CountryRegion : ObbeTo.ResponseModels.RegionsReply
    {
    }

    /// <summary>
    /// A country with its regions.
    /// </summary>
    public class CountryRegionCollection
    {
        public Country Country { get; set; }
        public List<CountryRegion> Regions { get; set; }
    }
}
