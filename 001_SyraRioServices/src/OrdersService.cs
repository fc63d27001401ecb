/*
 * Client for the v2 order endpoints. Calculating, creating and auto-order creation use POST,
 * status changes use PUT, and reads use GET with query parameters. Each request model is
 * serialized to JSON with Newtonsoft.Json, and each reply is deserialized into its matching reply
 * type. On a non-success status, every method returns a newly constructed reply, or an empty array
 * for summaries, so callers must inspect the reply contents to detect failure. Nothing in this
 * class attaches a token, so any authorization has to be configured on the injected HttpClient.
 */
using SyraRio.Interfaces;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class OrdersService : IOrdersService
    {
        /// <summary>
        /// Shared by every call, and the relative paths below resolve against its base address.
        /// </summary>
        private readonly HttpClient _client;

        public OrdersService(HttpClient client)
        {
            _client = client;
        }

        #region Token Required
        public async Task<CalculateOrderReply> CalculateOrder(CalculateOrderMobileRequest input)
        {
            CalculateOrderReply ret = new CalculateOrderReply();
            var response = await _client.PostAsync("v2/orders/calculate", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CalculateOrderReply>(content);
            }

            return ret;
        }

        public async Task<CreateOrderReply> CreateOrder(CreateOrderMobileRequest input)
        {
            CreateOrderReply ret = new CreateOrderReply();
            var response = await _client.PostAsync("v2/orders/create", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CreateOrderReply>(content);
            }

            return ret;
        }

        public async Task<CreateAutoOrderReply> CreateAutoOrder(CreateAutoOrderMobileRequest input)
        {
            CreateAutoOrderReply ret = new CreateAutoOrderReply();
            var response = await _client.PostAsync("v2/orders/createauto", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CreateAutoOrderReply>(content);
            }

            return ret;
        }

        public async Task<ApiResult> ChangeAutoOrderStatus(ChangeAutoOrderStatusMobileRequest input)
        {
            ApiResult ret = new ApiResult();
            // Status changes use PUT, unlike the create calls. The returned ApiResult carries the
            // server's outcome, while a non-success status yields a blank ApiResult.
            var response = await _client.PutAsync("v2/orders/changeautostatus", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ApiResult>(content);
            }

            return ret;
        }

        public async Task<ApiResult> ChangeOrderStatus(ChangeOrderStatusMobileRequest input)
        {
            ApiResult ret = new ApiResult();
            var response = await _client.PutAsync("v2/orders/changestatus", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<ApiResult>(content);
            }

            return ret;
        }

        public async Task<OrderReply> GetCustomerOrder(int orderId)
        {
            OrderReply ret = new OrderReply();
            // A missing or rejected order yields an empty OrderReply rather than null.
            var response = await _client.GetAsync($"v2/Orders?orderID={orderId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<OrderReply>(content);
            }

            return ret;
        }

        /// <summary>
        /// page defaults to 0 and startDate to null, and both are always written into the query
        /// string.
        /// </summary>
        public async Task<OrderSummaryReply[]> GetCustomerOrderSummaries(int page = 0, DateTime? startDate = null)
        {
            List<OrderSummaryReply> ret = new List<OrderSummaryReply>();
            // When startDate is null, the ?. expression is null and interpolates as an empty
            // string. For example, page 2 with no date gives summaries?page=2&startDate= with no
            // value. Otherwise the "s" format with the invariant culture gives yyyy-MM-ddTHH:mm:ss
            // regardless of device locale.
            var response = await _client.GetAsync($"v2/Orders/summaries?page={page}&startDate={startDate?.ToString("s", CultureInfo.InvariantCulture)}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<OrderSummaryReply>>(content);
            }

            // The list is copied into an array, so a failed call returns an empty array.
            return ret.ToArray();
        }
        #endregion
    }
}
