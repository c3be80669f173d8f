namespace EvveVia
{
    public static class Validations
    {
        /// <summary>
        /// 문자열의 길이가 지정된 범위 안에 있는지 판단
        /// null값을 인자로 주면 false리턴
        /// </summary>
        /// <param name="str"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static bool IsCorrectLength(string str, int min, int max)
        {
            if (str == null)
            {
                return false;
            }
            // Bounds are inclusive: with min 2 and max 4, "ab" and "abcd" pass.
            if (str.Length > max || str.Length < min)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 문자열이 지정된 길이와 같은치 판단
        /// null값을 인자로 주면 false리턴
        /// </summary>
        /// <param name="str"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static bool IsCorrectLength(string str, int len)
        {
            if (str == null)
            {
                return false;
            }
            if (str.Length != len)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 문자열이 영문인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsEngText(string str)
        {
            // Since * is used, an empty string passes this check and all the similar ones below;
            // null throws.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 한글인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsKorText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[가-힣]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 숫자 + 영문인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsEngNumText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 숫자 + 한글인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsKorNumText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[가-힣0-9]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 숫자 + 영문 + 한글인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsKorEngNumText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z가-힣0-9]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 숫자 + 영문 + 한자인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsEngNumHanText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9一-龥]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 문자열이 숫자 + 영문 + 한글 + 한자인지 체크
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsEngNumKorHanText(string str)
        {
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9가-힣一-龥]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// 정수형의 문자열인지 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNumericText(string str)
        {
            // Unlike the other checks, null, empty or blank input returns false here.
            if (string.IsNullOrWhiteSpace(str))
            {
                return false;
            }
            // Only ASCII digits are accepted, so no sign or decimal point. Length is not checked,
            // so the value may overflow int.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex("^[0-9]*$");
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// IP주소 형식의 문자열인지 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsIpAddressText(string str)
        {
            // Rejects leading zeros such as "01" and octets above 255.
            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex((@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$"));
            return reg1.IsMatch(str);
        }

        /// <summary>
        /// Base64 입력 형식 확인 Encoding.Unicode
        /// </summary>
        /// <param name="str">Encoding.Unicode 처리한 데이터</param>
        /// <returns></returns>
        public static bool IsBase64String(string str)
        {
            // This space check runs before the regex; a null argument throws here.
            if (str.IndexOf(' ') >= 0)
            {
                return false;
            }

            System.Text.RegularExpressions.Regex reg1 = new System.Text.RegularExpressions.Regex(@"^([A-Za-z0-9+/]{4})*([A-Za-z0-9+/]{4}|[A-Za-z0-9+/]{3}=|[A-Za-z0-9+/]{2}==)$");
            return reg1.IsMatch(str);
        }
    }
}
