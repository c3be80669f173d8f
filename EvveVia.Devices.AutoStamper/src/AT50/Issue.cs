using System;
using System.Linq;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 발행내역 목록 1건(1개 날짜)의 발행내역
    /// </summary>
    public class Issue
    {
        /// <summary>
        /// 발행날짜
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// 날짜 누적 요청값(PC→수동인증기 요청 값입력 용도)
        /// </summary>
        public byte DayIndex { get; private set; }

        /// <summary>
        /// 수수료 종류에 따른 내역 갯수
        /// </summary>
        public int UnitPriceCount { get; private set; }

        /// <summary>
        /// 총 발행 건수
        /// </summary>
        public int TotalIssueCount { get; private set; }

        /// <summary>
        /// 총 결손 건수
        /// </summary>
        public int TotalDeficitCount { get; private set; }

        /// <summary>
        /// 총 실발행 건수
        /// </summary>
        public int TotalActualCount { get; private set; }

        /// <summary>
        /// 총 발행 금액
        /// </summary>
        public int TotalIssueAmount { get; private set; }

        /// <summary>
        /// 총 결손 금액
        /// </summary>
        public int TotalDeficitAmount { get; private set; }

        /// <summary>
        /// 총 실발행 금액
        /// </summary>
        public int TotalActualAmount { get; private set; }

        /// <summary>
        /// 전일 누계
        /// </summary>
        public long PrevDayAnnually { get; private set; }

        /// <summary>
        /// 금일 월계
        /// </summary>
        public long TodayMonthly { get; private set; }

        /// <summary>
        /// 금일 연계
        /// </summary>
        public long TodayAnnually { get; private set; }

        /// <summary>
        /// 수수료 및 금액 별 내역
        /// </summary>
        public UnitPrice[] Records;

        /// <summary>
        /// 생성자
        /// </summary>
        internal Issue(IssueRecord record, UnitPriceRecord[] detail)
        {
            //발행날짜
            string dateString = String.Format("{0:d2}{1:d2}{2:d2}", record.Year, record.Month, record.Day);
            // Parsed the same way as DateIndex. An invalid date from the device makes GetDetail
            // throw.
            this.Date = DateTime.ParseExact(dateString, "yyMMdd", null);

            //요청값
            this.DayIndex = record.DayCount;

            //수수료에 따른 발행내역 건수
            this.UnitPriceCount = record.Log_Each_Index;
            
            //실발행, 결손, 총 발행
            this.TotalIssueCount = record.Total_IssueCount;
            this.TotalDeficitCount = record.Total_LossCount;
            // Both fields are ushort, so the subtraction is done in int. The result is negative
            // when losses exceed issues.
            this.TotalActualCount = record.Total_IssueCount - record.Total_LossCount;

            //실제 금액, 결손 금액, 총 발행 금액
            this.TotalDeficitAmount = record.Total_Loss_Amount;
            this.TotalIssueAmount = record.Total_Day_Amount;
            // The actual amount is derived, not read from the device: the day amount minus the
            // loss amount.
            this.TotalActualAmount = this.TotalIssueAmount - this.TotalDeficitAmount;

            //현재 요금 관련 금액
            this.PrevDayAnnually = record.Total_PDay_Amount;
            this.TodayMonthly = record.Total_Month_Amount;
            this.TodayAnnually = record.Total_Year_Amount;

            //수수료 유형별로 기록됨(예) 1100원 발행 42건, 1400원 발행 12건…)
            this.Records = detail.Select(r => new UnitPrice(r)).ToArray();
        }

        /// <summary>
        /// 출력값 강제 변경
        /// </summary>
        public override string ToString()
        {
            string result = "발행일자: " + this.Date.ToString("yyyy년 M월 d일");
            result += String.Format("\r\n총 발행:   {0}건 {1:n0}원", this.TotalIssueCount, this.TotalIssueAmount );
            result += String.Format("\r\n총 결손:   {0}건 {1:n0}원", this.TotalDeficitCount, this.TotalDeficitAmount);
            result += String.Format("\r\n총 실발행: {0}건 {1:n0}원", this.TotalActualCount, this.TotalActualAmount);
            result += String.Format("\r\n전일 누계: {0:n0}원", this.PrevDayAnnually);
            result += String.Format("\r\n금일 월계: {0:n0}원", this.TodayMonthly);
            result += String.Format("\r\n금일 연계: {0:n0}원\r\n", this.TodayAnnually);

            result += String.Join("\r\n", this.Records.Select(s=>s.ToString()));

            return result;
        }
    }
}
