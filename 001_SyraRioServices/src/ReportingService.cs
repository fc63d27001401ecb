/*
 * Fetches the report definitions for one report type with a single GET to "reporting" and returns
 * them as an array.
 */
using SyraRio.Interfaces;
using ObbeTo.ResponseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyraRio.Services
{
    public class ReportingService : IReportingService
    {
        private readonly HttpClient _client;

        public ReportingService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// A reportTypeId of 2 requests "reporting?reportTypeId=2"; a non-success status gives an
        /// empty array rather than null.
        /// </summary>
        public async Task<ReportDefinitionReply[]> GetReports(int reportTypeId)
        {
            List<ReportDefinitionReply> ret = new List<ReportDefinitionReply>();
            HttpResponseMessage response = await _client.GetAsync($"reporting?reportTypeId={reportTypeId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<ReportDefinitionReply>>(content);
            }
            return ret.ToArray();
        }
    }
}
