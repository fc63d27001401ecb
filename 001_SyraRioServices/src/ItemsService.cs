/*
 * Reads product items, categories and summaries from the remote "v2/Items" endpoints through one
 * injected HttpClient. Single-item, category and summary lookups pass their parameters in the
 * query string, while GetItems posts a GetItemsMobileRequest as JSON. Bodies are deserialized with
 * Newtonsoft.Json only on a success status. The list-returning methods copy their lists into
 * arrays, so a failed status gives an empty array.
 */
using SyraRio.Interfaces;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class ItemsService : IItemsService
    {
        private readonly HttpClient _client;

        public ItemsService(HttpClient client)
        {
            _client = client;
        }
        /// <summary>
        /// All five parameters are sent on every call. For example, itemId 10, warehouseId 1,
        /// pricetypeId 2, languageId 0 and currencyCode "usd" produce
        /// "v2/Items?itemId=10&amp;warehouseID=1&amp;priceTypeId=2&amp;languageId=0&amp;currencyCode=usd".
        /// </summary>
        public async Task<ItemReply> GetItem(int itemId, int warehouseId, int pricetypeId, int languageId, string currencyCode)
        {
            ItemReply ret = new ItemReply();

            var response = await _client.GetAsync($"v2/Items?itemId={itemId}&warehouseID={warehouseId}&priceTypeId={pricetypeId}&languageId={languageId}&currencyCode={currencyCode}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ItemReply>(content);
            }

            return ret;
        }

        /// <summary>
        /// The filter travels as a JSON body to "v2/Items/itemsrequest" rather than in the query.
        /// The JSON list reply is copied into an array before returning.
        /// </summary>
        public async Task<ItemReply[]> GetItems(GetItemsMobileRequest input)
        {
            List<ItemReply> ret = new List<ItemReply>();

            var content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            var response = await _client.PostAsync("v2/Items/itemsrequest", content);

            if (response.IsSuccessStatusCode)
            {
                var remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<ItemReply>>(remoteContent);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// The categoryId goes in the query string, so 5 requests
        /// "v2/Items/categories?categoryId=5".
        /// </summary>
        public async Task<WebCategoryReply[]> GetItemCategories(int categoryId)
        {
            List<WebCategoryReply> ret = new List<WebCategoryReply>();

            var response = await _client.GetAsync($"v2/Items/categories?categoryId={categoryId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<WebCategoryReply>>(content);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Uses the same query shape as GetItemCategories but against "summaries". A failed status
        /// yields an empty array.
        /// </summary>
        public async Task<ItemSummaryReply[]> GetItemSummaries(int categoryId)
        {
            List<ItemSummaryReply> ret = new List<ItemSummaryReply>();

            var response = await _client.GetAsync($"v2/Items/summaries?categoryId={categoryId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<ItemSummaryReply>>(content);
            }

            return ret.ToArray();
        }
    }
}
