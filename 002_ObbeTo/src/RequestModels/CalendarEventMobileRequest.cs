/*
 * Describes a calendar item, and every field except CalendarItemId can be null, so an unset value
 * is told apart from a default.
 */
using System;

namespace ObbeTo.RequestModels
{
    public class CalendarEventMobileRequest
    {
        public int CalendarItemId { get; set; }
        public int? CalendarId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int? CalendarItemTypeId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? CalendarItemStatusId { get; set; }
        public int? CalendarItemRepeatTypeId { get; set; }
        public string Location { get; set; }
        public bool? AllDay { get; set; }
        public int? CalendarPrivacyTypeId { get; set; }
        public bool? IsCorporate { get; set; }
        /// <summary>
        /// The time zone comes as two strings, an offset and an ID, and neither is parsed here.
        /// </summary>
        public string TimeZoneOffset { get; set; }
        public string TimeZoneId { get; set; }
    }
}
