using System;

namespace EvveVia
{
    public static class AgeUtils
    {
        /// <summary>
        /// 오늘 날짜 기준으로 생일이 지난 햇수(만 나이)를 반환합니다.
        /// </summary>
        /// <param name="birth"></param>
        /// <returns></returns>
        public static int GetCountAge(DateTime birth)
        {
            var today = DateTime.Today;
            int age = today.Year - birth.Year;

            // 올해 생일이 아직 지나지 않았으면 한 살을 뺀다
            if (birth.Date > today.AddYears(-age))
            {
                age--;
            }

            return age;
        }
    }
}
