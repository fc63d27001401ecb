/*
 * Uploads a customer avatar and fetches banner data through the remote image endpoints, using an
 * injected HttpClient. Replies are deserialized with Newtonsoft.Json only on a success status.
 */
using SyraRio.Interfaces;
using ObbeTo.ResponseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SyraRio.Services
{
    class ImageService : IImageService
    {
        private readonly HttpClient _client;

        public ImageService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Newtonsoft.Json writes a byte array as a base64 string, so the body is a single JSON
        /// string literal rather than an array of numbers. The result is the server's boolean, or
        /// false on failure.
        /// </summary>
        public async Task<bool> SetAvatar(byte[] bytes)
        {
            bool ret = false;

            var content = new StringContent(JsonConvert.SerializeObject(bytes), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.PostAsync("image/customerAvatar", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(remoteContent);
            }

            return ret;
        }

        /// <summary>
        /// languageID defaults to 0 and is always sent alongside countryCode. A failed status
        /// returns an empty list.
        /// </summary>
        public async Task<IEnumerable<Banner>> GetBanners(string countryCode, int languageID = 0)
        {
            List<Banner> ret = new List<Banner>();


            var response = await _client.GetAsync($"image/Banners?countrycode={countryCode}&languageID={languageID}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<Banner>>(content);
            }

            return ret;

        }
    }
}
