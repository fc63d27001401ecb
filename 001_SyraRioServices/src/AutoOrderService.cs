/*
 * Reads auto-order data from an HTTP API through an injected HttpClient, with paths relative to
 * its base address. Each method issues a GET and parses the JSON body with Json.NET only on a 2xx
 * status. Otherwise it returns an empty default (an empty list or a new reply object), so HTTP
 * failures never throw here.
 */
using ObbeTo;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using SyraRio.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class AutoOrderService : IAutoOrderService
    {
        private readonly HttpClient _client;
        public AutoOrderService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// page goes into the query as given; with the default, the request path is
        /// v2/autoorder/summaries?page=0.
        /// </summary>
        public async Task<IEnumerable<AutoOrderSummary>> GetAutoOrderSummaries(int page = 0)
        {
            // An empty list is the result on any non-success status, so callers see no summaries
            // rather than an error.
            var ret = new List<AutoOrderSummary>();
            var response = await _client.GetAsync($"v2/autoorder/summaries?page={page}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<AutoOrderSummary>>(content);
            }
            return ret;
        }

        public async Task<AutoOrderReply> GetCustomerAutoOrder(int autoOrderId)
        {
            var ret = new AutoOrderReply();
            // autoOrderId is sent as a query value; if the status is not 2xx, the new empty
            // AutoOrderReply above is returned unchanged.
            var response = await _client.GetAsync($"v2/autoorder/CustomerAutoOrder?autoOrderId={autoOrderId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<AutoOrderReply>(content);
            }
            return ret;
        }
    }
}
