/*
 * Declares the calendar calls: list calendars, read one event or the events in a date range, and
 * add, change or delete an event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeTo.RequestModels;
using ObbeTo.ResponseModels;

namespace SyraRio.Interfaces
{
    /// <summary>
    /// Calls of EventsService; see that class for paths and fallbacks.
    /// </summary>
    public interface IEventsService
    {
        Task<List<CalendarReply>> GetCalendars();
        Task<CalendarItemReply> GetCalendarItem(int calendarItemId);
        Task<List<CalendarItemReply>> GetCalendarItems(DateTime startDate, DateTime endDate, int calendarId, int companyId);
        /// <summary>
        /// Insert and update both take the same request model and both return the stored item.
        /// </summary>
        Task<CalendarItemReply> InsertCalendarEvent(CalendarEventMobileRequest calendarEvent);
        Task<int[]> InsertCalendar();
        Task<CalendarItemReply> UpdateCalendarItem(CalendarEventMobileRequest calendarEvent);
        /// <summary>
        /// Delete takes the whole request model, not just an id.
        /// </summary>
        Task<bool> DeleteEvent(CalendarEventMobileRequest input);
    }
}
