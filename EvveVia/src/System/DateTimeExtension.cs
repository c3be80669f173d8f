/*
 * Calendar helpers for the current culture: the week of the month a date falls in, and the number
 * of days in its month.
 */
using System;

namespace System
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// DateTime의 월별 DayOfWeek을 구한다
        /// </summary>
        /// <param name="date">해당일</param>
        /// <param name="mustIncludeDayInFirstWeek">첫째주에 DayOfWeek이 들어와야 하는 조건을 지정한다</param>
        /// <returns></returns>
        static public int CalcWeekOfMonth(this DateTime date, DayOfWeek? mustIncludeDayInFirstWeek = null)
        {
            DateTime firstOfMonth = new DateTime(date.Year, date.Month, 1);

            System.Globalization.Calendar cal = System.Globalization.CultureInfo.CurrentCulture.Calendar;
            // Both week numbers use Sunday-start weeks in which the first week holds the first of
            // the year. Their difference plus one is a 1-based week of the month: in a month
            // starting on a Wednesday, the following Sunday, the 5th, is week 2. If
            // mustIncludeDayInFirstWeek is Tuesday, a month starting on a Wednesday comes after it
            // in DayOfWeek order, so that partial first week counts as week 0 and the 5th becomes
            // week 1.
            int firstWeek = cal.GetWeekOfYear(firstOfMonth, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
            int thisWeek = cal.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday);

            if (mustIncludeDayInFirstWeek.HasValue && firstOfMonth.DayOfWeek > mustIncludeDayInFirstWeek.Value)
                return thisWeek - firstWeek;
            else
                return thisWeek - firstWeek + 1;
        }

        public static int LastDayInMonth(this DateTime date)
        {
            // Leap years are included, so February of a leap year gives 29.
            return DateTime.DaysInMonth(date.Year, date.Month);
        }
    }
}
