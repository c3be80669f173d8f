/*
 * Text helpers that read a number aloud in Korean by four-digit groups, add thousands separators
 * and show byte arrays as spaced hex.
 */
using System;
using System.Linq;
using System.Text;

namespace EvveVia
{
    public static class Converter
    {
        /// <summary>
        /// Index 0 of each table is empty, so a zero digit or the lowest unit adds nothing.
        /// </summary>
        static readonly string[] HangulDigits = { "", "일", "이", "삼", "사", "오", "육", "칠", "팔", "구" };
        static readonly string[] HangulSmallUnits = { "", "십", "백", "천" };
        /// <summary>
        /// Five large units cover 20 digits, which is more than the 19 digits of a long.
        /// </summary>
        static readonly string[] HangulLargeUnits = { "", "만", "억", "조", "경" };

        /// <summary>
        /// 숫자를 한글로 변환합니다. 만/억/조 단위로 묶고 띄어쓰기 없음 (12345 -> 일만이천삼백사십오)
        /// </summary>
        /// <param name="number"></param>
        /// <param name="isMoney">true이면 금액으로 보고 끝에 "원"을 붙인다</param>
        /// <returns></returns>
        public static string Number2Hangle(long number, bool isMoney)
        {
            var text = new StringBuilder();
            // long.MinValue의 절대값은 long 범위를 넘으므로 decimal로 계산
            decimal rest = Math.Abs((decimal)number);

            // Each pass takes the lowest four digits as a group, and large picks that group's
            // unit. For 12345, group 2345 gives 이천삼백사십오, then group 1 gives 일 + 만, for 일만이천삼백사십오.
            for (int large = 0; rest > 0; large++)
            {
                int group = (int)(rest % 10000);
                rest = Math.Floor(rest / 10000);

                // All-zero groups are skipped, so 100000000 reads as 일억 with no empty 만 part. A
                // digit of 1 is still spoken, so 10 gives 일십.
                if (group == 0)
                {
                    continue;
                }

                var groupText = new StringBuilder();
                for (int small = 0; group > 0; small++, group /= 10)
                {
                    int digit = group % 10;
                    if (digit != 0)
                    {
                        groupText.Insert(0, HangulDigits[digit] + HangulSmallUnits[small]);
                    }
                }
                text.Insert(0, groupText + HangulLargeUnits[large]);
            }

            // Only zero leaves the text empty at this point.
            if (text.Length == 0)
            {
                text.Append("영");
            }
            if (number < 0)
            {
                text.Insert(0, "마이너스");
            }
            if (isMoney)
            {
                text.Append("원");
            }

            return text.ToString();
        }

        /// <summary>
        /// 천 단위 구분 기호가 있는 문자열 (1234567 -> 1,234,567)
        /// </summary>
        public static string ToCommaString(decimal value)
        {
            // The fraction is rounded off, and the group separator follows the current culture.
            return value.ToString("#,##0");
        }

        /// <summary>
        /// 바이트 배열을 16진수 문자열로 변환 (F0 00 02 10 ...)
        /// </summary>
        public static string HexDataToStr(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            // An empty array also gives an empty string.
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }
    }
}
