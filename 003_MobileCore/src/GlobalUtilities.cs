using System;
using Mobile.Core.Settings;

namespace Mobile.Core
{
    public static class GlobalUtilities
    {
        public enum AvatarType
        {
            Tiny,
            Small,
            Default,
            Large
        }

        /// <summary>
        /// The height of a number of text lines, each 1.2 times the font size.
        /// </summary>
        public static double CalculateLineHeight(double fontSize, int lines)
        {
            return Math.Ceiling(fontSize * 1.2) * lines;
        }

        /// <summary>
        /// The address of a member's profile picture on the web site. Without cache, a time stamp
        /// makes the address new so the picture is fetched again.
        /// </summary>
        public static string GetCustomerAvatarUrl(int customerID, AvatarType type, bool cache)
        {
            var url = string.Format("{0}profiles/avatar/{1}/{2}", ApiSettings.WebUrlBase, customerID, type.ToString().ToLowerInvariant());
            return cache ? url : url + "?t=" + DateTime.Now.Ticks;
        }

        /// <summary>
        /// How long ago from one time to another, in the largest whole unit: "5m", "3h", "2d".
        /// </summary>
        public static string GetFormattedTimeDifference(DateTime from, DateTime to)
        {
            var difference = to - from;
            if (difference.TotalDays >= 1) return string.Format("{0}d", (int)difference.TotalDays);
            if (difference.TotalHours >= 1) return string.Format("{0}h", (int)difference.TotalHours);
            if (difference.TotalMinutes >= 1) return string.Format("{0}m", (int)difference.TotalMinutes);
            return string.Format("{0}s", Math.Max(0, (int)difference.TotalSeconds));
        }
    }
}
