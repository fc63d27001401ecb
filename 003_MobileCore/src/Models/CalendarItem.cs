using System;
using System.Collections.Generic;

namespace Mobile.Core.Models
{
    public class CalendarItem
    {
        public int CalendarItemID { get; set; }
        public int CalendarID { get; set; }
        public int CustomerID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public bool AllDay { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int CalendarItemRepeatTypeID { get; set; }
    }

    public class Calendar : ObbeTo.ResponseModels.CalendarReply
    {
    }

    /// <summary>
    /// The events of one day in the events list.
    /// </summary>
    public class CalendarDay
    {
        public DateTime Day { get; set; }
        public List<CalendarItem> Events { get; set; }
    }

    /// <summary>
    /// The repeat choices, numbered as in the event editor's picker (1 Never to 6 Yearly).
    /// </summary>
    public enum CalendarItemRepeatType
    {
        Never = 1,
        Daily = 2,
        Weekly = 3,
        SemiWeekly = 4,
        Monthly = 5,
        Yearly = 6,
        BiMonthly = 7,
    }
}
