using System;
using System.Linq;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 인덱스 리스트 1건, 발행일자와 인덱스값 1:1대응
    /// </summary>
    public class DateIndex
    {
        /// <summary>
        /// 날짜
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// 장치 요청 값
        /// </summary>
        public Int32 Index { get; private set; }

        /// <summary>
        /// 생성자
        /// </summary>
        internal DateIndex(DateIndexRecord record)
        {
            this.Index = record.DayIndex;
            // A two-digit year in the "yy" pattern takes its century from the culture calendar. An
            // invalid date (for example month 0) throws FormatException.
            string dateString = String.Format("{0:d2}{1:d2}{2:d2}", record.Year, record.Month, record.Day);
            this.Date = DateTime.ParseExact(dateString, "yyMMdd", null);
        }

        /// <summary>
        /// 출력값 강제 변경
        /// </summary>
        public override string ToString()
        {
            return String.Format("Index: {0}, Date: {1}", this.Index, this.Date.ToString("yyyy/MM/dd"));
        }
    }
}
