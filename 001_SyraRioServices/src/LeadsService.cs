/*
 * Wraps a lead REST resource. Each method sends one request through the injected HttpClient, using
 * paths relative to its base address, and maps the JSON reply to Lead objects with
 * Newtonsoft.Json. On a non-success status, every method returns a fallback instead of throwing:
 * an empty Lead, an empty array or false. Callers therefore cannot tell a failed call from an
 * empty result. Transport errors raised by HttpClient are not caught here and reach the caller.
 */
using SyraRio.Interfaces;
using ObbeTo.Shared;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyraRio.Services
{
    public class LeadsService : ILeadsService
    {
        /// <summary>
        /// Shared by every call in this class. The caller supplies it, so its base address and
        /// lifetime are set outside.
        /// </summary>
        private readonly HttpClient _client;

        public LeadsService(HttpClient client)
        {
            _client = client;
        }

        public async Task<Lead> GetLead(Guid leadId)
        {
            Lead ret = new Lead();
            // The Guid is written into the query string in its default hyphenated form.
            var response = await _client.GetAsync($"leads?leadId={leadId}");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Lead>(content);
            }

            return ret;
        }

        public async Task<Lead[]> GetLeads()
        {
            List<Lead> ret = new List<Lead>();
            var response = await _client.GetAsync($"leads");
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<Lead>>(content);
            }

            // A failed call leaves the list empty, so this yields a zero-length array rather than
            // null.
            return ret.ToArray();
        }

        public async Task<Lead> InsertLead(Lead lead)
        {
            Lead ret = new Lead();
            var response = await _client.PostAsync("leads", new StringContent(JsonConvert.SerializeObject(lead), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Lead>(content);
            }

            return ret;
        }

        public async Task<Lead> UpdateLead(Lead lead)
        {
            Lead ret = new Lead();
            // Updates and deletes both go as POST to sub-paths of leads, with the whole Lead
            // serialized as the body, rather than as PUT or DELETE requests.
            var response = await _client.PostAsync("leads/update", new StringContent(JsonConvert.SerializeObject(lead), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<Lead>(content);
            }

            return ret;
        }
        public async Task<bool> DeleteLead(Lead lead)
        {
            bool ret = false;
            var response = await _client.PostAsync("leads/delete", new StringContent(JsonConvert.SerializeObject(lead), Encoding.UTF8, "application/json"));
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
                // The result comes from the JSON boolean in the reply body, so a successful HTTP
                // status alone does not make this true.
                ret = JsonConvert.DeserializeObject<bool>(content);
            }

            return ret;
        }
    }
}
