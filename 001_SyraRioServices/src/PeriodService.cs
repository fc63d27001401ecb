/*
 * Fetches periods from the "Period" endpoint, either as a list filtered by repeated query
 * parameters or as the current period for one period type. Both methods fall back to an empty
 * result when the status is not a success.
 */
using SyraRio.Interfaces;
using ObbeTo.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class PeriodService : IPeriodService
    {
        private readonly HttpClient _client;

        public PeriodService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Builds the query by hand: periodIDs [3, 5] and periodTypeIds [1] give
        /// "Period?periodIds=3&amp;periodIds=5&amp;periodTypeIds=1", while two empty arrays give
        /// plain "Period". A null array throws NullReferenceException before any request is sent.
        /// </summary>
        public async Task<Period[]> GetCustomerPeriods(int[] periodIDs, int[] periodTypeIds)
        {
            List<Period> ret = new List<Period>();

            var request = "";
            for (int i = 0; i < periodIDs.Length; i++)
            {
                if (i == 0)
                    request += $"?periodIds={periodIDs[i]}";
                else
                    request += $"&periodIds={periodIDs[i]}";
            }
            foreach (var periodTypeId in periodTypeIds)
            {
                // The "?" or "&" choice depends on whether period IDs were already appended, so
                // type filters on their own still start the query with "?".
                request += (request.Length == 0 ? "?" : "&") + $"periodTypeIds={periodTypeId}";
            }

            HttpResponseMessage response = await _client.GetAsync($"Period{request}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<Period>>(content);
            }
            return ret.ToArray();
        }

        public async Task<Period> GetCurrentPeriod(int periodTypeId)
        {
            // Returns a new, empty Period when the status is not a success.
            Period ret = new Period();
            HttpResponseMessage response = await _client.GetAsync($"Period?periodTypeId={periodTypeId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Period>(content);
            }
            return ret;
        }
    }
}
