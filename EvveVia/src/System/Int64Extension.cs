/*
 * Converts a byte count into a unit by dividing by 1024 raised to the unit's position, where Byte
 * is 0, KB is 1 and so on. For example, 1536 in KB gives 1.5, or "1.50" with the current culture's
 * decimal separator.
 */
using System;

namespace System
{
    public static class Int64Extension
    {
        public enum SizeUnits
        {
            Byte, KB, MB, GB, TB, PB, EB, ZB, YB
        }

        public static double ToSize(this Int64 value, SizeUnits unit)
        {
            return (value / Math.Pow(1024, (Int64)unit));
        }

        public static string ToSizeString(this Int64 value, SizeUnits unit)
        {
            return (value / Math.Pow(1024, (Int64)unit)).ToString("0.00");
        }
    }
}
