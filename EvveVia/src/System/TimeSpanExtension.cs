/*
 * Formats a TimeSpan as a time of day by adding it to today's midnight. "tt" is the culture's
 * AM/PM designator and hh is the 12-hour clock, with 시, 분 and 초 marking hours, minutes and
 * seconds. A span of a day or more wraps into the next day, so 25 hours shows as 01.
 */
using System;

namespace System
{
    public static class TimeSpanExtension
    {
        public static string ToStringHHMMSS(this TimeSpan ts)
        {
            DateTime dt = DateTime.Today.Add(ts);
            return dt.ToString("tt hh시mm분ss초");
        }

        public static string ToStringHHMM(this TimeSpan ts)
        {
            DateTime dt = DateTime.Today.Add(ts);
            return dt.ToString("tt hh시mm분");
        }

        public static string ToStringHHMMdel(this TimeSpan ts)
        {
            DateTime dt = DateTime.Today.Add(ts);

            // Only Minutes decides the format: 14:00 prints 02시 and 14:30 prints 02시30분, each
            // after the designator, and seconds are ignored.
            if (ts.Minutes == 0)
                return dt.ToString("tt hh시");
            else
                return dt.ToString("tt hh시mm분");
        }
        public static string ToStringShort(this TimeSpan ts)
        {
            DateTime dt = DateTime.Today.Add(ts);
            // HH is the 24-hour clock, so 14:30 prints "14:30".
            return dt.ToString("HH:mm");
        }
    }
}
