/*
 * Wraps the customer endpoints of a remote HTTP API behind ICustomerService, using one injected
 * HttpClient; relative paths such as "customer/site" resolve against that client's base address.
 * Each method sends one GET, or one POST with a JSON body. Only when the status code is a success
 * does it read the body as a string and deserialize it with Newtonsoft.Json into the reply type.
 * On any other status it returns a fallback instead of throwing: a freshly constructed reply
 * object, false, or 0. Exceptions raised by the client itself, such as network failures, are not
 * caught and reach the caller.
 */
using SyraRio.Interfaces;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using ObbeTo.RequestModels;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    public class CustomerService : ICustomerService
    {
        /// <summary>
        /// Set once in the constructor and shared by every method, so all requests go through the
        /// same client, headers and base address.
        /// </summary>
        private readonly HttpClient _client;

        public CustomerService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// With a null customerId the request goes to "customer" with no query; otherwise the id is
        /// appended, so customerId 42 requests "customer?customerId=42".
        /// </summary>
        public async Task<GetCustomersReply> GetCustomers(int? customerId = null)
        {
            // Returned unchanged when the status is not a success, so in that case callers get an
            // empty reply object rather than null.
            GetCustomersReply ret = new GetCustomersReply();

            HttpResponseMessage response;

            if (customerId == null)
                response = await _client.GetAsync("customer");
            else
                response = await _client.GetAsync($"customer?customerId={customerId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                // Replaces the default object entirely; a response body of JSON null would leave
                // ret as null.
                ret = JsonConvert.DeserializeObject<GetCustomersReply>(content);
            }

            return ret;
        }
        


        /// <summary>
        /// Posts the request as a UTF-8 JSON body and expects a bare JSON true or false back. A
        /// failed status also yields false, so false covers both a refused update and an HTTP
        /// error.
        /// </summary>
        public async Task<bool> UpdateCustomer(UpdateCustomerMobileRequest input)
        {
            bool ret = false;

            var content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.PostAsync("customer/update", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(remoteContent);
            }

            return ret;
        }

        /// <summary>
        /// The same "customer/site" path serves both reading (GET here) and writing (POST in
        /// SetCustomerSite); only the HTTP method selects the operation.
        /// </summary>
        public async Task<GetCustomerSiteReply> GetCustomerSite()
        {
            GetCustomerSiteReply ret = new GetCustomerSiteReply();

            HttpResponseMessage response;
            response = await _client.GetAsync("customer/site");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetCustomerSiteReply>(content);
            }

            return ret;
        }

        /// <summary>
        /// The server's bare boolean answer becomes the result, or false if the status is not a
        /// success.
        /// </summary>
        public async Task<bool> SetCustomerSite(SetCustomerSiteMobileRequest input)
        {
            bool ret = false;

            var content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.PostAsync("customer/site", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(remoteContent);
            }

            return ret;
        }

        public async Task<GetCustomerWallReply> GetCustomerWallItems()
        {
            GetCustomerWallReply ret = new GetCustomerWallReply();

            HttpResponseMessage response;
            response = await _client.GetAsync("customer/wallItems");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetCustomerWallReply>(content);
            }

            return ret;
        }

        public async Task<GetCustomerBillingReply> GetCustomerBilling()
        {
            GetCustomerBillingReply ret = new GetCustomerBillingReply();

            HttpResponseMessage response;
            response = await _client.GetAsync("customer/billing");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetCustomerBillingReply>(content);
            }

            return ret;
        }

        /// <summary>
        /// The id travels in the query string, for example 7 gives
        /// "customer/subscription?subscriptionId=7".
        /// </summary>
        public async Task<GetSubscriptionReply> GetSubscription(int subscriptionId)
        {
            GetSubscriptionReply ret = new GetSubscriptionReply();

            HttpResponseMessage response;
            response = await _client.GetAsync($"customer/subscription?subscriptionId={subscriptionId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<GetSubscriptionReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// Expects the body to be a bare JSON integer. A failed status returns 0, so a caller
        /// cannot tell it apart from a server that answered 0.
        /// </summary>
        public async Task<int> GetBinaryParent()
        {
            int ret = 0;

            HttpResponseMessage response;
            response = await _client.GetAsync("customer/binaryparent");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<int>(content);
            }
            return ret;
        }
    }
}
