/*
 * Gives the first and last instant of the day, month and year around a date, keeping its Kind.
 * Each end is the next start minus one tick, so for 15:30 EndOfDay gives 23:59:59.9999999 of that
 * day, usable as an inclusive upper bound.
 */
using System;

namespace Mobile.Core
{
    public static class DateTimeExtensions
    {
        public static DateTime BeginningOfDay(this DateTime date)
        {
            return date.Date;
        }

        public static DateTime EndOfDay(this DateTime date)
        {
            return date.Date.AddDays(1).AddTicks(-1);
        }

        public static DateTime BeginningOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
        }

        public static DateTime EndOfMonth(this DateTime date)
        {
            return date.BeginningOfMonth().AddMonths(1).AddTicks(-1);
        }

        public static DateTime BeginningOfYear(this DateTime date)
        {
            return new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind);
        }

        public static DateTime EndOfYear(this DateTime date)
        {
            return date.BeginningOfYear().AddYears(1).AddTicks(-1);
        }
    }
}
