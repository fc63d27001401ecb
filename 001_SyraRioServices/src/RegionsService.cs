/*
 * Looks up countries, and the regions within one country, through the "regions" endpoints. It
 * returns arrays parsed from the JSON bodies, or empty arrays when the status is not a success.
 */
using SyraRio.Interfaces;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class RegionsService : IRegionsService
    {
        private readonly HttpClient _client;

        public RegionsService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The country code is inserted into the URL as given, with no escaping: "US" produces
        /// "regions?countryCode=US", and a null code interpolates as an empty value,
        /// "regions?countryCode=".
        /// </summary>
        public async Task<RegionsReply[]> GetRegions(string countryCode)
        {
            List<RegionsReply> ret = new List<RegionsReply>();
            HttpResponseMessage response = await _client.GetAsync($"regions?countryCode={countryCode}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<RegionsReply>>(content);
            }
            return ret.ToArray();
        }

        public async Task<CountryReply[]> GetCountries()
        {
            List<CountryReply> ret = new List<CountryReply>();
            HttpResponseMessage response = await _client.GetAsync($"regions/countries");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CountryReply>>(content);
            }
            return ret.ToArray();
        }
    }
}
