/*
 * Describes a calendar with a nullable owner, status and privacy ID, and nests status and privacy
 * as the ID-and-description objects defined below. CalendarItemReply reuses CalendarPrivacyType
 * and nests this class as its parent calendar.
 */
namespace ObbeTo.ResponseModels
{
    public class CalendarReply
    {
        public int CalendarID { get; set; }
        public int? CustomerID { get; set; }
        public int? CalendarStatusID { get; set; }
        public string Description { get; set; }
        public int? CalendarPrivacyTypeID { get; set; }
        public CalendarStatus CalendarStatus { get; set; }
        public CalendarPrivacyType CalendarPrivacyType { get; set; }
    }

    public class CalendarStatus
    {
        public int CalendarStatusID { get; set; }
        public string CalendarStatusDescription { get; set; }
    }

    public class CalendarPrivacyType
    {
        public int CalendarPrivacyTypeID { get; set; }
        public string CalendarPrivacyTypeDescription { get; set; }
    }
}
