/*
 * Describes one calendar item reply, extending ApiResponse, with most scalar fields nullable so an
 * absent value stays null instead of a default. Status, type, repeat type and privacy type each
 * come both as a nullable ID and as a nested object holding that ID and its description, and the
 * parent calendar is nested as a CalendarReply. The three small classes below are those
 * ID-and-description shapes.
 */
namespace ObbeTo.ResponseModels
{
    public class CalendarItemReply : ApiResponse
    {
        public int CalendarItemId { get; set; }
        public int? CustomerId { get; set; }
        public int? CalendarId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int? CalendarItemTypeId { get; set; }
        public System.DateTime? StartDate { get; set; }
        public System.DateTime? EndDate { get; set; }
        public int? CalendarItemStatusId { get; set; }
        public int? CalendarItemRepeatTypeId { get; set; }
        public string Location { get; set; }
        public bool? AllDay { get; set; }
        public int? CalendarPrivacyTypeId { get; set; }
        public bool? IsCorporate { get; set; }
        /// <summary>
        /// Offset and zone ID are separate strings, and nothing here applies them to StartDate or
        /// EndDate.
        /// </summary>
        public string TimeZoneOffset { get; set; }
        public string TimeZoneId { get; set; }
        public CalendarReply Calendar { get; set; }
        public CalendarItemStatus CalendarItemStatus { get; set; }
        public CalendarPrivacyType CalendarPrivacyType { get; set; }
        public CalendarItemType CalendarItemType { get; set; }
        public CalendarItemRepeatType CalendarItemRepeatType { get; set; }
    }

    public class CalendarItemStatus
    {
        public int CalendarItemStatusId { get; set; }
        public string CalendarItemStatusDescription { get; set; }
    }

    public class CalendarItemType
    {
        public int CalendarItemTypeId { get; set; }
        public string CalendarItemTypeDescription { get; set; }
    }

    public class CalendarItemRepeatType
    {
        public int CalendarItemRepeatTypeId { get; set; }
        public string CalendarItemRepeatTypeDescription { get; set; }
    }
}
