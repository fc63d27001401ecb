/*
 * Reads the company news list, one news item by id, and a random message from the server over an
 * injected HttpClient, parsing each JSON body with Newtonsoft into its reply model. All three
 * methods follow one pattern: build a default reply, send a GET to a relative path, and replace
 * the default only when the status is a success. Because the paths are relative, the client must
 * have a BaseAddress before the first call.
 */
using SyraRio.Interfaces;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    /// <summary>
    /// Company news and the random message. Like the other services, a non-success status gives
    /// back an empty reply rather than throwing.
    /// </summary>
    public class CompanyService : ICompanyService
    {
        private readonly HttpClient _client;

        public CompanyService(HttpClient client)
        {
            // The service keeps this one client for its lifetime and never disposes it.
            _client = client;
        }

        /// <summary>
        /// The news list, without body content.
        /// </summary>
        public async Task<GetCompanyNewsReply> GetCompanyNews()
        {
            GetCompanyNewsReply ret = new GetCompanyNewsReply();
            // There is no try/catch here, so a network failure or a timeout reaches the caller as
            // an exception, not as the default reply.
            HttpResponseMessage response = await _client.GetAsync("company/news");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetCompanyNewsReply>(content);
            }
            return ret;
        }

        public async Task<GetCompanyNewsItemReply> GetCompanyNewsItem(int newsId)
        {
            GetCompanyNewsItemReply ret = new GetCompanyNewsItemReply();
            // newsId is an int, so it needs no escaping; 42 gives company/news/item?newsId=42.
            HttpResponseMessage response = await _client.GetAsync($"company/news/item?newsId={newsId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetCompanyNewsItemReply>(content);
            }
            return ret;
        }

        public async Task<GetRandomMessageReply> GetRandomMessage()
        {
            GetRandomMessageReply ret = new GetRandomMessageReply();
            HttpResponseMessage response = await _client.GetAsync("company/randommessage");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetRandomMessageReply>(content);
            }
            return ret;
        }
    }
}
