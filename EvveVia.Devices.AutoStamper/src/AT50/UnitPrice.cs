using System;

namespace EvveVia.Devices.AutoStamper.AT50
{
    /// <summary>
    /// 1건의 수수료 발행 내역(수수료 타입이 같은 발행 내역 묶음, 예를 들어 예:0원의 발행/결손 내역)
    /// </summary>
    public class UnitPrice
    {
        /// <summary>
        /// 생성자
        /// </summary>
        internal UnitPrice(UnitPriceRecord record)
        {
            // SpeedNumber 0 or 100 and above counts as the free type. In that case Amount is
            // always read as a fee in won.
            this.IsFreeType = (record.SpeedNumber == 0 || record.SpeedNumber >= 100);
            this.SpeedNumber = record.SpeedNumber;
            // For other types, an Amount of 1 to 5 is a fee-type code, not a price. It gives a
            // unit fee of 0, so all amounts are 0.
            if (!this.IsFreeType && record.Amount >= (int)FeeTypes.무료 && record.Amount <= (int)FeeTypes.Fax)
            {
                this.FeeType = (FeeTypes)record.Amount;
                this.UnitFee = 0;
                this.UnitFeeString = this.FeeType.ToString();
            }
            else
            {
                this.FeeType = FeeTypes.유료; 
                this.UnitFee = record.Amount;
                this.UnitFeeString = this.UnitFee.ToString("n0") + "원";
            }
            this.IssueCount = record.IssueCount;
            this.DeficitCount = record.LossCount;
            // LossCount is assumed to be at most IssueCount; otherwise this count goes negative.
            this.ActualCount = this.IssueCount - this.DeficitCount;
            // Amounts are computed as Int32 × Int32 before widening to Int64, so a very large
            // product overflows first.
            this.IssueAmount = this.IssueCount * this.UnitFee;
            this.DeficitAmount = this.DeficitCount * this.UnitFee;
            this.ActualAmount = this.ActualCount * this.UnitFee;
        }

        /// <summary>
        /// 자유금액 인덱스 번호
        /// </summary>
        public Int32 SpeedNumber { get; private set; }

        /// <summary>
        /// 자유금액 번호 거부 여부(100 이상은 수동인증기 자유금액 거부값이며, 이외의 값은 수수료값)
        /// </summary>
        public bool IsFreeType { get; private set; }

        /// <summary>
        /// 수수료 종류, 유료/무료/공용/공란/수수료면제/팩스
        /// </summary>
        public FeeTypes FeeType { get; private set; }

        /// <summary>
        /// 유료인 경우의 수수료 단가(원 단위)
        /// </summary>
        public Int32 UnitFee { get; private set; }

        /// <summary>
        /// 유료인 경우의 수수료 단가(원 단위) 문자열 표시본
        /// </summary>
        public string UnitFeeString { get; private set; }

        /// <summary>
        /// 발행 건수
        /// </summary>
        public Int32 IssueCount { get; private set; }

        /// <summary>
        /// 결손 건수
        /// </summary>
        public Int32 DeficitCount { get; private set; }

        /// <summary>
        /// 실 발행 건수
        /// </summary>
        public Int32 ActualCount { get; private set; }

        /// <summary>
        /// 발행 금액
        /// </summary>
        public Int64 IssueAmount { get; private set; }

        /// <summary>
        /// 결손 금액
        /// </summary>
        public Int64 DeficitAmount { get; private set; }

        /// <summary>
        /// 실 발행 금액
        /// </summary>
        public Int64 ActualAmount { get; private set; }

        /// <summary>
        /// 출력값 강제 변경
        /// </summary>
        public override string ToString()
        {
            return String.Format("수수료: {0}{4}, 발행: {1}건 {2:n0}원, 결손: {5}건 {6:n0}원, 실발행: {7}건 {3:n0}원", this.UnitFeeString, this.IssueCount, this.IssueAmount, this.ActualAmount, (this.IsFreeType ? "(자유)" : ""), this.DeficitCount, this.DeficitAmount, this.ActualCount);
        }
    }
}
