/*
 * Reads rank definitions and per-customer rank data from the "rank" endpoints, with each method
 * issuing one GET that carries its parameters in the query string and parsing the JSON body. List
 * results come back as arrays that are empty when the status is not a success. The single-rank
 * lookup returns a new, empty Rank in that case.
 */
using SyraRio.Interfaces;
using ObbeTo.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ObbeTo.ResponseModels;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class RanksService : IRanksService
    {
        private readonly HttpClient _client;

        public RanksService(HttpClient client)
        {
            _client = client;
        }

        public async Task<Rank> GetRank(int rankId)
        {
            Rank ret = new Rank();
            HttpResponseMessage response = await _client.GetAsync($"rank?rankId={rankId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Rank>(content);
            }
            return ret;
        }

        public async Task<Rank[]> GetRanks()
        {
            List<Rank> ret = new List<Rank>();
            HttpResponseMessage response = await _client.GetAsync($"rank");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<Rank>>(content);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Puts all four values straight into the query string, so customerId 42, periodTypeId 1,
        /// periodId 7 and rowCount 10 request
        /// "rank/downlinescores?customerId=42&amp;periodTypeId=1&amp;periodId=7&amp;rowCount=10";
        /// the server decides how rowCount limits the rows.
        /// </summary>
        public async Task<CustomerRankScoreReply[]> GetDownlineRankScores(int customerId, int periodTypeId, int periodId, int rowCount)
        {
            List<CustomerRankScoreReply> ret = new List<CustomerRankScoreReply>();
            HttpResponseMessage response = await _client.GetAsync($"rank/downlinescores?customerId={customerId}&periodTypeId={periodTypeId}&periodId={periodId}&rowCount={rowCount}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CustomerRankScoreReply>>(content);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Uses the same query shape as GetDownlineRankScores but without rowCount, and returns the
        /// customer's progress entries.
        /// </summary>
        public async Task<CustomerRankProgressReply[]> GetCustomerRanksProgress(int customerId, int periodTypeId, int periodId)
        {
            List<CustomerRankProgressReply> ret = new List<CustomerRankProgressReply>();
            HttpResponseMessage response = await _client.GetAsync($"rank/customerprogress?customerId={customerId}&periodTypeId={periodTypeId}&periodId={periodId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CustomerRankProgressReply>>(content);
            }
            return ret.ToArray();
        }
    }
}
