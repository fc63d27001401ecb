/*
 * Client for the login endpoints. Login sends the credentials after passing each through
 * EncodingHelper.EncodeTo64, while the other calls fetch the customer id, revoke a token, check a
 * token's expiration or check app-version compatibility. Each method turns a non-success status
 * into a default value: an empty LoginReply or JwtExpirationReply, 0, false, or true for
 * IsCompatible. The class is internal, so code outside this assembly reaches it only through
 * ILoginService.
 */
using SyraRio.Helpers;
using SyraRio.Interfaces;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    internal class LoginService : ILoginService
    {
        private readonly HttpClient _client;

        public LoginService(HttpClient client)
        {
            _client = client;
        }

        public async Task<LoginReply> Login(string username, string password)
        {
            LoginMobileRequest request = new LoginMobileRequest();
            // Both credentials are encoded the same way before serialization, and the raw strings
            // are never put in the request.
            request.UserName = EncodingHelper.EncodeTo64(username);
            request.Password = EncodingHelper.EncodeTo64(password);

            LoginReply ret = new LoginReply();
            var response = await _client.PostAsync("login", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<LoginReply>(content);
            }

            return ret;
        }

        public async Task<int> GetId()
        {
            // 0 is returned whenever the status is not a success, so callers should read it as no
            // id rather than a real customer.
            int ret = 0;
            var response = await _client.GetAsync($"login/customerId");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<int>(content);
            }

            return ret;
        }

        public async Task<bool> DeAuth(string token)
        {
            // The token goes into the query string exactly as passed, with no escaping added here.
            var response = await _client.GetAsync($"login/revoke?token={token}");
            bool ret = false;
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(content);
            }

            return ret;
        }

        public async Task<JwtExpirationReply> JwtExpiration(string token)
        {
            var response = await _client.GetAsync($"login/JwtExpiration?token={token}");
            JwtExpirationReply ret = new JwtExpirationReply();
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<JwtExpirationReply>(content);
            }

            return ret;
        }

        public async Task<bool> IsCompatible(string version, string operatingSystem)
        {
            var response = await _client.GetAsync($"login/IsCompatible?version={version}&operatingsystem={operatingSystem}");
            // Unlike the other boolean calls, this one starts as true. A failed request therefore
            // reports the version as compatible, and false comes back only from a successful reply
            // whose body is false.
            bool ret = true;
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(content);
            }

            return ret;
        }
    }
}
