/*
 * Asks the server to register for push notifications with a single GET that carries no data of its
 * own, and returns the parsed reply.
 */
using SyraRio.Interfaces;
using ObbeTo.Shared;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ObbeTo.ResponseModels;

namespace SyraRio.Services
{
    class PushNotificationService : IPushNotificationService
    {

        private readonly HttpClient _client;

        public PushNotificationService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// On a non-success status the caller gets an empty PushNotificationReply instead of null.
        /// </summary>
        public async Task<PushNotificationReply> Register()
        {
            PushNotificationReply ret = new PushNotificationReply();
            HttpResponseMessage response = await _client.GetAsync("PushNotifications/Register");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<PushNotificationReply>(content);
            }
            return ret;
        }
    }
}
