/*
 * Sends account settings (credit card token, checking, direct deposit, wallet) to an HTTP API as
 * JSON and reads direct deposit details back. Each method follows one pattern: it calls a path
 * relative to the injected HttpClient, and only on a 2xx status parses the body with Json.NET. Any
 * other status makes the method return a default value instead of throwing. Network and parse
 * errors are not caught here and reach the caller.
 */
using ObbeTo;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SyraRio.Interfaces;


namespace SyraRio.Services
{
    public class AccountService: IAccountService
    {
        /// <summary>
        /// Shared client passed in by the caller. Every path below is relative, so the client's
        /// BaseAddress must be set before any call, or HttpClient rejects the request.
        /// </summary>
        private readonly HttpClient _client;
        public AccountService(HttpClient client)
        {
            _client = client;
        }
        public async Task<bool> SetAccountCreditCardToken(SetAccountCreditCardTokenMobileRequest input)
        {
            // Starts as false, so a non-success status also returns false, and the caller cannot
            // tell that apart from the server answering false.
            bool ret = false;
            // The request object is serialized with Json.NET and sent as UTF-8 with the content
            // type application/json.
            var response = await _client.PostAsync($"account/setcreditcardtoken", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                // The body is read as a JSON boolean, so a body of true yields true and a body of
                // false yields false.
                ret = JsonConvert.DeserializeObject<bool>(content);
            }
            return ret;
        }

        public async Task<bool> SetAccountChecking(SetAccountCheckingMobileRequest input)
        {
            bool ret = false;
            // Same post-and-read-boolean flow as SetAccountCreditCardToken; only the path and the
            // request type differ.
            var response = await _client.PostAsync($"account/setchecking", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(content);
            }
            return ret;
        }

        public async Task<bool> SetAccountDirectDeposit(SetAccountDirectDepositMobileRequest input)
        {
            bool ret = false;
            // False here means either the server answered false or the status was not 2xx.
            var response = await _client.PostAsync($"account/setdirectdeposit", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(content);
            }
            return ret;
        }

        public async Task<GetAccountDirectDepositReply> GetAccountDirectDeposit()
        {
            // On a failed status the caller gets this new, empty reply rather than null, so
            // failure shows only as default property values.
            GetAccountDirectDepositReply ret = new GetAccountDirectDepositReply();
            var response = await _client.GetAsync($"account/directdeposit");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                // On success the parsed body replaces the empty default.
                ret = JsonConvert.DeserializeObject<GetAccountDirectDepositReply>(content);
            }
            return ret;
        }

        public async Task<bool> SetAccountWallet(SetAccountWalletMobileRequest input)
        {
            bool ret = false;
            // Same flow as the other setters: the result is true only when the status is 2xx and
            // the body parses to true.
            var response = await _client.PostAsync($"account/setwallet", new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(content);
            }
            return ret;
        }

    }
}
