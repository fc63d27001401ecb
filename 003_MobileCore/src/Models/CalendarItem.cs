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
    /// The repeat choices, valued as the event editor's picker ids (1 Never to 6 Yearly). Each name
    /// is the one whose branch in EventListViewModel does what that choice means: Daily spreads
    /// an event over the days it lasts, Weekly fills every day, SemiWeekly steps by 7 days,
    /// Monthly by 14 days and BiMonthly puts the same day in each month.
    /// </summary>
    public enum CalendarItemRepeatType
    {
        Never = 1,
        Daily = Never,
        Weekly = 2,
        SemiWeekly = 3,
        Monthly = 4,
        BiMonthly = 5,
        Yearly = 6,
    }
}
