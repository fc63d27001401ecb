namespace Mobile.Core.Controls
{
    /// <summary>
    /// Format strings of dates and times as placeholders ("{0:...}").
    /// </summary>
    public static class DateTimes
    {
        public static string MonthDayYearFormat { get { return "{0:MM/dd/yyyy}"; } }
        public static string TimeFormat { get { return "{0:h:mm tt}"; } }
    }
}
