/*
 * Client for the calendar and event endpoints of the remote API, built on one injected HttpClient
 * whose base address the relative "events" paths resolve against. Reads are GETs with an id or a
 * date range in the query string. Inserts, updates and deletes POST a CalendarEventMobileRequest
 * as a UTF-8 JSON body. Each method deserializes the body with Newtonsoft.Json only on a success
 * status. Otherwise it falls back to an empty list, a new reply object, false or, for
 * InsertCalendar, null.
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
    public class EventsService : IEventsService
    {
        private readonly HttpClient _client;

        public EventsService(HttpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// A failed status yields an empty list, not null.
        /// </summary>
        public async Task<List<CalendarReply>> GetCalendars()
        {
            List<CalendarReply> ret = new List<CalendarReply>();
            var response = await _client.GetAsync("events/Calendar");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CalendarReply>>(content);
            }
            return ret;
        }

        public async Task<CalendarItemReply> GetCalendarItem(int calendarItemId)
        {
            CalendarItemReply ret = new CalendarItemReply();

            HttpResponseMessage response;
            response = await _client.GetAsync($"events?calendarItemId={calendarItemId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CalendarItemReply>(content);
            }
            return ret;
        }

        /// <summary>
        /// All four filters are sent on every call. The "s" format carries no offset or time zone,
        /// so the server gets each DateTime's clock value as written, whatever its Kind.
        /// </summary>
        public async Task<List<CalendarItemReply>> GetCalendarItems(DateTime startDate, DateTime endDate, int calendarId, int companyId)
        {
            List<CalendarItemReply> ret = new List<CalendarItemReply>();

            // The dates are sent in the invariant sortable form, whatever the device's culture.
            var response = await _client.GetAsync($"events/?startDate={startDate.ToString("s", CultureInfo.InvariantCulture)}&endDate={endDate.ToString("s", CultureInfo.InvariantCulture)}&calendarId={calendarId}&companyId={companyId}");

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<List<CalendarItemReply>>(content);
            }
            return ret;
        }

        /// <summary>
        /// Returns the item as the server reports it after saving. On a failed status the caller
        /// gets a blank CalendarItemReply instead.
        /// </summary>
        public async Task<CalendarItemReply> InsertCalendarEvent(CalendarEventMobileRequest calendarEvent)
        {
            CalendarItemReply ret = new CalendarItemReply();

            var content = new StringContent(JsonConvert.SerializeObject(calendarEvent), Encoding.UTF8, "application/json");
            HttpResponseMessage response;
            response = await _client.PostAsync($"events", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CalendarItemReply>(remoteContent);
            }

            return ret;
        }

        /// <summary>
        /// Posts with no body and expects a JSON array of integers back. Unlike the other methods,
        /// it returns null when the status is not a success, so callers must check for null.
        /// </summary>
        public async Task<int[]> InsertCalendar()
        {
            var response = await _client.PostAsync($"events/calendar", null);

            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<int[]>(content);
            }

            return null;
        }




        /// <summary>
        /// Sends the same body shape as InsertCalendarEvent but to "events/update"; the reply
        /// replaces the blank default only on success.
        /// </summary>
        public async Task<CalendarItemReply> UpdateCalendarItem(CalendarEventMobileRequest calendarEvent)
        {
            CalendarItemReply ret = new CalendarItemReply();

            var content = new StringContent(JsonConvert.SerializeObject(calendarEvent), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            response = await _client.PostAsync($"events/update", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<CalendarItemReply>(remoteContent);
            }

            return ret;
        }

        /// <summary>
        /// Deletion sends the whole event as JSON, not just an id. The result is the server's bare
        /// boolean, or false on a failed status.
        /// </summary>
        public async Task<bool> DeleteEvent(CalendarEventMobileRequest input)
        {
            bool ret = false;

            var content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.PostAsync("events/delete", content);

            if (response.IsSuccessStatusCode)
            {
                string remoteContent = await response.Content.ReadAsStringAsync();
                ret = JsonConvert.DeserializeObject<bool>(remoteContent);
            }

            return ret;
        }
    }
}
