/*
 * Wraps one IssueRecord for display: the closing time as text, the fee totals as amount strings,
 * and the row list either as stored or grouped by fee. ShowRecordPerFee picks the grid layout and
 * mirrors itself into a static default that later instances start from. DataChanged clears the
 * closing time and forces the grid to rebuild through a two-step notification that relies on the
 * one-shot RefreshList flag in the RecordList getter.
 */
using EvveVia.Bases;
using RalvaLia.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace RalvaLia.ViewModel
{
    class RecordViewModel : BindableBaseExtend
    {
        #region Fields

        /// <summary>
        /// The field initializer copies the static default at construction, so a new instance
        /// inherits the mode last chosen in any earlier instance.
        /// </summary>
        private bool _ShowRecordPerFee = GlobalShowRecordPerFee;
        public static bool GlobalShowRecordPerFee = false;

        /// <summary>
        /// One-shot flag: DataChanged sets it, and the next RecordList read clears it and returns
        /// null.
        /// </summary>
        private bool RefreshList = false;

        #endregion

        /// <summary>
        /// Design-time data: ten blank rows and a record closed at the current time.
        /// </summary>
        [Obsolete("디자인용으로만 사용")]
        public RecordViewModel()
        {
            Record = new IssueRecord();
            Record.Card = new TableCard();
            Record.Summary = new TableSummary();
            List<TableRecord> list = new List<TableRecord>();
            for (int i = 0; i < 10; i++)
            {
                list.Add(new TableRecord());
            }
            Record.Record = list;
            Record.IssueDate = DateTime.Now;
            Record.CreateDateTime = DateTime.Now;
        }

        public RecordViewModel(Window owner, IssueRecord record)
        {
            Owner = owner;
            Record = record;            
        }

        public Window Owner { get; private set; }
        public IssueRecord Record { get; private set; }
        public DateTime IssueDate { get { return Record.IssueDate; } }
        public string CreateDateTime
        {
            get 
            { 
                // A null CreateDateTime means the record has not been closed yet.
                return (Record.CreateDateTime == null)
                    ? "마감 안됨" 
                    : Record.CreateDateTime.Value.ToString("yyyy년 MM월 dd일(ddd) HH시mm분ss초");
            }
        }

        /// <summary>월간 수입금액 문자열
        /// </summary>
        public string MonthlyFeeKorean
        {
            get { return NumberWithKoreanString(SummaryRecord.MonthlyFee); }
        }

        /// <summary>연간 수입금액 문자열
        /// </summary>
        public string AnnuallyFeeKorean
        {
            get { return NumberWithKoreanString(SummaryRecord.AnnuallyFee); }
        }

        /// <summary>누계 수입금액 문자열
        /// </summary>
        public string PrevAnnuallyFeeKorean
        {
            get { return NumberWithKoreanString(SummaryRecord.PrevAnnuallyFee); }
        }

        /// <summary>수입금액 요약
        /// </summary>
        public TableSummary SummaryRecord
        {
            get { return Record.Summary; }
        }

        /// <summary>면허증리스트
        /// </summary>
        public IEnumerable<TableRecord> RecordList
        {
            get 
            {                
                if (RefreshList)
                {
                    RefreshList = false; //새로고침 완료
                    return null;
                }
                
                // Per-fee mode returns a new array on every read. Rows are grouped by
                // FeeWithFeeType, FeeType and UnitFee come from the first row of each group, and
                // the counts are summed. Example: three rows sharing one FeeWithFeeType with
                // TotalCount 2, 3 and 5 become one row with TotalCount 10, KeyNo 0 and no name.
                if (!ShowRecordPerFee)
                    return Record.Record;
                else //증지금액별 보기이면
                    return Record.Record.GroupBy(item => item.FeeWithFeeType)
                        .Select(item => new TableRecord()
                        {
                            CertName = string.Empty,
                            ShowEmptyCertName = true,
                            FeeType = item.First().FeeType,
                            UnitFee = item.First().UnitFee,
                            KeyNo = 0,
                            TotalCount = item.Sum(c => c.TotalCount),
                            DeficitCount = item.Sum(c => c.DeficitCount),
                            ActualCount = item.Sum(c => c.ActualCount),
                        }).ToArray();
            }
        }

        /// <summary>카드명세서
        /// </summary>
        public TableCard CardRecord
        {
            get { return Record.Card; }
        }

        /// <summary>증지금액별 보기인지 여부
        /// </summary>
        public bool ShowRecordPerFee
        {
            get { return _ShowRecordPerFee; }
            set 
            {
                // Only an actual change updates the static default and re-raises RecordList, so
                // the grid switches layout.
                if(SetProperty(ref _ShowRecordPerFee, value))
                {
                    GlobalShowRecordPerFee = value;
                    OnPropertyChanged(() => RecordList);
                }
            }
        }

        #region Methods

        /// <summary>금액 문자열 변환
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string NumberWithKoreanString(decimal value)
        {
            // n0 adds group separators and no decimals, so 1234567 shows as 1,234,567 in a
            // comma-grouping culture. The cast to Int64 drops any fractional part before the text
            // conversion.
            return string.Format(@"\{0:n0} ({1})", value, EvveVia.Converter.Number2Hangle((Int64)value, true));
        }

        /// <summary>데이터가 변경되었을 경우 데이터를 갱신한다.
        /// </summary>
        public void DataChanged()
        {
            //마감 시각 초기화
            Record.CreateDateTime = null;
            // Clearing the time marks the record unclosed, and the label then shows the not-closed
            // text.
            OnPropertyChanged(() => CreateDateTime);

            //그리드 새로고침
            RefreshList = true;
            // The first notification runs while RefreshList is true, so the getter clears the flag
            // and returns null and the grid empties; the second then returns the rebuilt list.
            // Dropping either call leaves the grid holding stale rows.
            OnPropertyChanged(() => RecordList); //갱신을 위한 Refresh
            OnPropertyChanged(() => RecordList);
        }

        /// <summary>마감처리 완료
        /// </summary>
        public void CompletedClosing()
        {
            // Only refreshes the closing-time label; it sets nothing on Record.
            OnPropertyChanged(() => CreateDateTime);
        }

        #endregion
    }
}
