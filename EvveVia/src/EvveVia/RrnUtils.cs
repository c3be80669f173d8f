/*
 * Turns the first seven characters of an RRN string into a birth date and age checks. The
 * six-digit yyMMdd prefix is checked by pattern, the seventh digit picks the century, and the date
 * feeds AgeUtils.GetCountAge for thresholds of 17 and 19. IsValidRrnBirth and IsRrnText take the
 * string as given, while the other methods first strip spaces and dashes, so "900101-1" and
 * "9001011" are treated alike. IsRrnCheckBitValid separately tests the last digit against a
 * weighted mod-11 sum.
 */
using System;
using System.Text.RegularExpressions;

namespace EvveVia
{
    public static class RrnUtils
    {
        public static DateTime RrnToBirthday(string str)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            if (!IsValidRrnBirth(str))
            {
                throw new Exception("생년월일 형식이 아닙니다.");
            }

            string century = string.Empty;

            // str[6] must exist, so the stripped string needs at least seven characters;
            // IsAdultFromRRN checks that, but IsValidRrnBirth accepts six. Example: "9001011" has
            // '1' at index 6, so "19" + "900101" parses as 1990-01-01, and any unlisted character
            // falls back to "19".
            switch (str[6])
            {
                case '0':
                case '9':
                    century = "18";
                    break;
                case '1':
                case '2':
                    century = "19";
                    break;
                case '3':
                case '4':
                    century = "20";
                    break;
                case '5':
                case '6':
                    century = "19";
                    break;
                case '7':
                case '8':
                    century = "20";
                    break;
                default:
                    century = "19";
                    break;
            }

            century += str.Substring(0, 6);

            // ParseExact throws FormatException for dates the regex lets through but the calendar
            // rejects, such as month 19 or April 31.
            return DateTime.ParseExact(century, "yyyyMMdd", null);
        }

        /// <summary>
        /// 문자열이 유효한 생년월일인지 확인합니다.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsValidRrnBirth(string str)
        {
            if (str.Length < 6)
            {
                return false;
            }
            // Anchored only at the start, so trailing characters are ignored; it limits the
            // month's first digit to 0–1 and the day's to 0–3 without checking real dates.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[0-9][0-9][01][0-9][0123][0-9]");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 입력된 문자열의 주민번호 등록일을 기준으로 성인여부를 판단하여 반환합니다.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsAdultFromRRN(string str)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            if (str.Length < 7)
            {
                throw new ArgumentException("주민등록번호가 7자리 미만입니다.");
            }

            var birth = RrnToBirthday(str);

            return AgeUtils.GetCountAge(birth) >= 19;
        }

        /// <summary>
        /// 문자열이 주민등록 앞6자리 + 뒤7자리 인지 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsRrnText(string str, bool includeDash = false)
        {
            System.Text.RegularExpressions.Regex reg1 = null;
            if (includeDash)
            {
                // Neither pattern has an end anchor, so longer strings that begin with a matching
                // prefix still match.
                reg1 = new System.Text.RegularExpressions.Regex("^[0-9][0-9][01][0-9][0123][0-9]-[0-9]{7}");
            }
            else
            {
                reg1 = new System.Text.RegularExpressions.Regex("^[0-9][0-9][01][0-9][0123][0-9][0-9]{7}");
            }
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 주민등록번호의 체크비트가 유효한지 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsRrnCheckBitValid(string str)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            // 본인확인을 위한 구조
            int weightedSum = 0;

            // 전체 주민번호 길이만큼 반복문
            for (int i = 0; i < str.Length - 1; i++)
            {
                var chunk = str[i];

                if ( i < str.Length )
                {
                    // Weights run 2 to 9 over positions 0–7 and restart at 2 from position 8,
                    // covering every character but the last; a non-digit makes Int32.Parse throw.
                    weightedSum += Int32.Parse(chunk.ToString()) * ((i % 8) + 2);
                }
            }

            // 검증 번호와 주민번호의 검증번호가 일치하지 않으면
            if (((11 - (weightedSum % 11)) % 10).ToString() != str[str.Length - 1].ToString())
                return false;

            // Reached only when the last character equals (11 − sum mod 11) mod 10; e.g. sum 100
            // gives 1, then 10, then 0, so the string must end in '0'.
            return true;
        }

        /// <summary>
        /// 주민등록번호의 앞 6자리 날짜를 확인하여 검색.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool RrnCheckValidDate(string str)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            // 7자리 미만일 경우 판별 제외
            if (str.Length < 7)
            {
                // Input shorter than seven characters returns true rather than false.
                return true;
            }

            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[0-9][0-9][01][0-9][0123][0-9][0-9]");

            return reg1.IsMatch(str);
        }

        public static bool RrnCheckAgeToHaveResidentCard(string str)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            // 7자리 미만일 경우 판별 제외
            if (str.Length < 7)
            {
                return true;
            }

            var birth = RrnToBirthday(str);

            return AgeUtils.GetCountAge(birth) >= 17;
        }

        public static bool RrnCheckAgeToHaveResidentCardWithUnderAge(string str, out bool isUnderAge)
        {
            str = str.Replace(" ", "");
            str = str.Replace("-", "");

            isUnderAge = false;

            // 7자리 미만일 경우 판별 제외
            if (str.Length < 7)
            {
                return true;
            }

            var birth = RrnToBirthday(str);

            var sanAge = AgeUtils.GetCountAge(birth);

            // Outcomes: under 17 returns false with isUnderAge true; 17 or 18 returns true with
            // isUnderAge true; 19 or more returns true with isUnderAge false; input under seven
            // characters returns true with isUnderAge false.
            if (sanAge >= 17)
            {
                isUnderAge = sanAge >= 19 ? false : true;
                return true;
            }

            isUnderAge = true;
            return false;
        }
    }
}
