/*
 * Reads commission data from an HTTP API: volumes, rank qualifications, real-time and historical
 * commissions, bonuses, subscriptions and current earnings. Each method builds a GET path relative
 * to the injected HttpClient's base address, with its arguments placed into the query string. It
 * parses the JSON body with Json.NET only when the status is 2xx. On any other status it returns
 * an empty default: a new reply object, an empty array or an empty dictionary. The methods share
 * no state besides the client, so they can be called in any order.
 */
using SyraRio.Interfaces;
using ObbeTo;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;

namespace SyraRio.Services
{
    public class CommissionsService: ICommissionsService
    {
        private readonly HttpClient _client;
        public CommissionsService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// A null periodId or customerId becomes an empty string in the interpolated path. For
        /// example, periodType 1, periodId null and customerId 42 give
        /// v2/commissions/volumes?periodType=1&amp;periodId=&amp;customerId=42.
        /// </summary>
        public async Task<GetVolumesReply> GetVolumes(int periodType, int? periodId, int? customerId)
        {
            GetVolumesReply ret = new GetVolumesReply();
            var response = await _client.GetAsync($"v2/commissions/volumes?periodType={periodType}&periodId={periodId}&customerId={customerId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetVolumesReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// periodId and rankGroupId default to null and are then sent as empty query values.
        /// cultureCode is inserted into the query as given.
        /// </summary>
        public async Task<GetRankQualificationsReply> GetRankQualifications(int customerId, int periodType, int rankId, 
            string cultureCode, int? periodId = null, int? rankGroupId = null)
        {
            GetRankQualificationsReply ret = new GetRankQualificationsReply();
            var response = await _client.GetAsync($"v2/commissions/rankQualification?customerId={customerId}&periodType={periodType}&rankId={rankId}&cultureCode={cultureCode}&periodId={periodId}&rankGroupId={rankGroupId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetRankQualificationsReply>(content);
            }
            return ret;

        }

        /// <summary>
        /// Takes no arguments, so the request path is always v2/commissions/realtime.
        /// </summary>
        public async Task<GetRealTimeComissionsReply> GetRealTimeComissions()
        {
            GetRealTimeComissionsReply ret = new GetRealTimeComissionsReply();
            var response = await _client.GetAsync($"v2/commissions/realtime");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetRealTimeComissionsReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// All three identifiers are required ints, so each one is always sent with a value. For
        /// example, 1, 5 and 20 give periodType=1&amp;periodId=5&amp;bonusId=20.
        /// </summary>
        public async Task<GetRealTimeCommissionDetailReply> GetRealTimeCommissionDetail(int periodType, int periodId, int bonusId)
        {
            GetRealTimeCommissionDetailReply ret = new GetRealTimeCommissionDetailReply();
            var response = await _client.GetAsync($"v2/commissions/realtimeDetail?periodType={periodType}&periodId={periodId}&bonusId={bonusId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetRealTimeCommissionDetailReply>(content);
            }
            return ret;
        }

        public async Task<CustomerSubscriptionReply[]> GetCustomerSubscriptions()
        {
            // The body is parsed as a JSON array into a list, then returned as an array. A
            // non-success status therefore yields an empty array, not null.
            List<CustomerSubscriptionReply> ret = new List<CustomerSubscriptionReply>();
            var response = await _client.GetAsync($"v2/commissions/subscriptions");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CustomerSubscriptionReply>>(content);
            }
            return ret.ToArray();
        }

        public async Task<HistoricalCommissionReply[]> GetCustomerHistoricalCommissions(int page = 0)
        {
            List<HistoricalCommissionReply> ret = new List<HistoricalCommissionReply>();
            // page defaults to 0, giving HistoricalCommissions?page=0.
            var response = await _client.GetAsync($"v2/commissions/HistoricalCommissions?page={page}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<HistoricalCommissionReply>>(content);
            }
            return ret.ToArray();
        }

        public async Task<Dictionary<string, decimal>> GetCurrentEarnings()
        {
            // An empty dictionary is returned on a non-success status. On success the body must be
            // a JSON object whose values are numbers, mapped by key to decimals.
            Dictionary<string, decimal> ret = new Dictionary<string, decimal>(){ };
            // This path has no v2 prefix, unlike the other calls in this class.
            var response = await _client.GetAsync($"commissions/CurrentEarnings");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Dictionary<string, decimal>>(content);
            }
            return ret;
        }
        public async Task<HistoricalCommissionsBonusReply[]> GetCustomerHistoricalCommissionBonuses(int commissionRunId)
        {
            List<HistoricalCommissionsBonusReply> ret = new List<HistoricalCommissionsBonusReply>();
            // commissionRunId selects which run's bonuses are requested. As in the other array
            // methods, a failed status returns an empty array.
            var response = await _client.GetAsync($"v2/commissions/historicalcommissionbonus?commissionRunId={commissionRunId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<HistoricalCommissionsBonusReply>>(content);
            }
            return ret.ToArray();
        }
    }
}
