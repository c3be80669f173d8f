namespace EvveVia.Hangul
{
    /// <summary>
    /// 조사 종류
    /// </summary>
    public enum JosaType
    {
        /// <summary>
        /// 목적격 조사 (을/를)
        /// </summary>
        img,
    }

    public static class JosaExtension
    {
        /// <summary>
        /// 단어 끝 글자의 받침 유무에 따라 조사를 붙입니다. ("결재란" -> "결재란을", "이름" -> "이름을", "사유" -> "사유를")
        /// </summary>
        public static string KAppendJosa(this string word, JosaType josa)
        {
            if (string.IsNullOrEmpty(word))
            {
                return word;
            }

            char last = word[word.Length - 1];

            // 한글 음절이 아니면 받침을 알 수 없으므로 둘 다 표시
            if (last < '가' || last > '힣')
            {
                return word + "을(를)";
            }

            bool hasFinal = (last - '가') % 28 != 0;

            return word + (hasFinal ? "을" : "를");
        }
    }
}
