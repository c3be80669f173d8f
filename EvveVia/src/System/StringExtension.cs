/*
 * String helpers. They replace only the first, the last or all occurrences of a value, parse enums
 * and booleans either strictly or with a fallback default, and strip whitespace.
 */
using System;
using System.Linq;

namespace System
{
    public static class StringExtension
    {
        /// <summary>
        /// IndexOf, LastIndexOf, Replace
        /// </summary>
        public enum ReplaceOptions
        {
            First, Last, All
        }

        /// <summary>
        /// IndexOf, LastIndexOf를 이용한 String bastic functional extenstion
        /// </summary>
        /// <param name="str"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="option"></param>
        public static string Replace(this string str, string oldValue, string newValue, ReplaceOptions option)
        {
            int idx;

            switch (option)
            {
                case ReplaceOptions.First:
                    idx = str.IndexOf(oldValue);

                    if (idx >= 0)
                        return str.Substring(0, idx) + newValue + str.Substring(oldValue.Length + idx);

                    break;

                case ReplaceOptions.Last:
                    idx = str.LastIndexOf(oldValue);

                    if (idx >= 0)
                        return str.Substring(0, idx) + newValue + str.Substring(oldValue.Length + idx);

                    break;

                case ReplaceOptions.All:
                default:
                    // All, and any value outside the enum, falls through to the ordinary
                    // string.Replace.
                    return str.Replace(oldValue, newValue);
            }

            return str;
        }

        public static T ToEnum<T>(this String value)
            where T : struct
        {
            // Case-insensitive. An unknown name throws ArgumentException, and numeric text parses
            // even when no member has that number.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static T ToEnum<T>(this String value, T defaultValue)
          where T : struct
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            T result;
            // Null, empty or unparsable text gives defaultValue. Numeric text such as "5" still
            // succeeds even if no member has that number.
            if (!Enum.TryParse<T>(value, true, out result))
                return defaultValue;
            
            return result;
        }

        public static bool ToBool(this String value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value))
                return defaultValue;

            bool result;
            // Accepts "true" or "false" in any case, with surrounding whitespace. Text such as "1"
            // or "yes" gives defaultValue.
            if (!bool.TryParse(value, out result))
                return defaultValue;

            return result;
        }

        public static bool ToBool(this String value)
        {
            // Throws ArgumentNullException on null and FormatException on any text other than true
            // or false.
            return bool.Parse(value);
        }

        public static string RemoveWhitespace(this string input)
        {
            // Char.IsWhiteSpace also drops tabs, line breaks and Unicode space characters, not
            // just the ASCII space.
            return new string(input.ToCharArray()
                .Where(c => !Char.IsWhiteSpace(c))
                .ToArray());
        }
    }
}
