/*
 * Backs a window that lists handover records by date. The constructor fills the year list and
 * selects the newest year, and each change of SelectedYear reloads that year's record dates from
 * RecordManager into a cached array. The month list is rebuilt from that cache, or as all twelve
 * months, depending on ShowOnlyAvailableDate, and each non-blank month choice refills Record from
 * the cache. Choosing a row through ItemSelectedCommand loads or creates an IssueRecord, stores it
 * in SelectedRecord and raises OnRecordSelected. Errors in these steps are logged and shown in a
 * message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using RalvaLia.Model;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Media.Animation;
using EvveVia.Bases;
using System.Text.RegularExpressions;
using EvveVia.Log4net;

namespace RalvaLia.ViewModel
{
    /// <summary>
    /// 인수인계 내역을 보여주는 창의 모델
    /// </summary>
    class DatabaseListViewModel : BindableBaseExtend
    {
        /// <summary>
        /// 인수인계 내역을 선택할 때 발생하는 이벤트
        /// </summary>
        public event EventHandler OnRecordSelected;
        /// <summary>
        /// 선택된 인수인계 내역
        /// </summary>
        public IssueRecord SelectedRecord { get; private set; }

        /*< Variables */
        private RecordManager manager = new RecordManager();
        private Window Owner;
        /// <summary>
        /// Record dates of the selected year, written by LoadDataByYear and read by ShowMonth and
        /// ShowData; null until the first load.
        /// </summary>
        private RecordDateItem[] dateItems = null;
        /*>*/

        public DatabaseListViewModel()
        {
        }

        public DatabaseListViewModel(Window owner)
        {
            this.Owner = owner;

            try
            {
                // 설정된 연도 목록을 갱신한다.
                this.Years = this.manager.GetYears().OrderByDescending(item => item);

                // Goes through the setter, which loads that year's dates; if GetYears returns
                // nothing, First throws, the catch reports it, and the Loaded handler is never
                // attached.
                this.SelectedYear = this.Years.First();

                // Loads the selected year's dates again once the window has finished loading.
                owner.Loaded += (s, e) => this.LoadDataByYear();
            }
            catch (Exception ex)
            {
                Logger.Log(ex, true);
                MessageBox.Show(ex.Message);
            }
        }

        /*< Properties */
        #region Commands
        /// <summary>
        /// 항목이 선택되었을 때 실행됨
        /// </summary>
        private ICommand _ItemSelectedCommand;
        public ICommand ItemSelectedCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                if (this._ItemSelectedCommand == null)
                    this._ItemSelectedCommand = new DelegateCommand<RecordDateItem>((item) =>
                    {
                        try
                        {
                            if (item == null) { return; }
                            
                            // A date with an ActualFee value has a closing record, so the latest
                            // one for that day is fetched; otherwise the user is asked whether to
                            // create an empty one.
                            if (item.ActualFee.HasValue)
                                this.SelectedRecord = this.manager.GetLastRecord(item.IssueDate);
                            else
                            {
                                var result = MessageBox.Show("해당 일자에 마감 내역이 없습니다.\r\n빈 자료를 생성하시겠습니까?", "마감 내역 없음", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                // Answering No returns before SelectedRecord changes or the event
                                // is raised.
                                if (result != MessageBoxResult.Yes) { return; }
                                this.SelectedRecord = this.manager.CreateEmptyRecord(item.IssueDate);
                            }

                            // Raised only after SelectedRecord is set, so handlers can read the
                            // new record.
                            if (this.OnRecordSelected != null)
                                this.OnRecordSelected(this, EventArgs.Empty);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(ex, true);
                            MessageBox.Show(ex.Message);
                        }
                    });

                return this._ItemSelectedCommand;
            }
        }
        #endregion

        #region ShowOnlyAvailableDate
        private bool _ShowOnlyAvailableDate = true;
        /// <summary>
        /// 업무를 수행한 일자만 보여줄 것인가
        /// </summary>
        public bool ShowOnlyAvailableDate
        {
            get { return this._ShowOnlyAvailableDate; }
            set
            {
                if (this.SetProperty(ref this._ShowOnlyAvailableDate, value))
                {
                    // Kept because ShowMonth clears and rebuilds the Months list.
                    var selectedMonth = this.SelectedMonth;
                    this.ShowMonth();

                    // A previous all-months choice is replaced by the current month, e.g. 3월 in
                    // March, since that entry exists only in the available-dates list; any other
                    // month is assigned back as it was.
                    if (selectedMonth != "전체") { this.SelectedMonth = selectedMonth; }
                    else { this.SelectedMonth = string.Format("{0:d}월", System.DateTime.Now.Month); }
                }
            }
        }
        #endregion

        #region SelectedYear
        private int _SelectedYear;
        /// <summary>
        /// 선택된 연도
        /// </summary>
        public int SelectedYear
        {
            get { return this._SelectedYear; }
            set
            {
                // SetProperty returns true only when the year actually changed, so assigning the
                // same year again does not reload.
                if (this.SetProperty(ref this._SelectedYear, value))
                {
                    this.LoadDataByYear();
                }
            }
        }
        #endregion

        #region SelectedMonth
        private string _SelectedMonth = string.Empty;
        /// <summary>
        /// 선택된 월
        /// </summary>
        public string SelectedMonth
        {
            get { return this._SelectedMonth; }
            set
            {
                // A blank month is stored but shows nothing, which lets LoadDataByYear clear the
                // selection without a refresh.
                if (this.SetProperty(ref this._SelectedMonth, value) && !string.IsNullOrWhiteSpace(this._SelectedMonth))
                {
                    this.ShowData();
                }
            }
        }
        #endregion

        #region Years
        private IEnumerable<int> _Years;
        /// <summary>
        /// 연도 목록
        /// </summary>
        public IEnumerable<int> Years
        {
            get { return this._Years; }
            set { this.SetProperty(ref this._Years, value); }
        }
        #endregion

        #region Months
        private ObservableCollection<String> _Months = new ObservableCollection<string>();
        /// <summary>
        /// 월 목록
        /// </summary>
        public ObservableCollection<String> Months
        {
            get { return this._Months; }
            set { this.SetProperty(ref this._Months, value); }
        }
        #endregion

        #region Record
        private ObservableCollection<RecordDateItem> _Record = new ObservableCollection<RecordDateItem>();
        /// <summary>
        /// 일자별 내역 목록
        /// </summary>
        public ObservableCollection<RecordDateItem> Record
        {
            get { return this._Record; }
            set { this.SetProperty(ref this._Record, value); }
        }
        #endregion
        /*>*/


        /// <summary>
        /// 전체 날짜 정보를 로드한다.
        /// </summary>
        private void LoadDataByYear()
        {
            try
            {
                // Replaces the cache before the month list is rebuilt from it.
                this.dateItems = this.manager.GetRecordDates(this.SelectedYear);

                // Clearing first makes the next assignment a real change, so ShowData runs even
                // when that month was already selected, e.g. 5월 to empty and back to 5월.
                this.SelectedMonth = string.Empty;
                this.ShowMonth();

                this.SelectedMonth = string.Format("{0:d}월", System.DateTime.Now.Month);
            }
            catch (Exception ex)
            {
                Logger.Log(ex, true);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 월 정보를 보여준다.
        /// </summary>
        private void ShowMonth()
        {
            try
            {
                this.Months.Clear();

                if (this.ShowOnlyAvailableDate)
                {
                    this.Months.Add("전체");
                    // Distinct months in ascending order, e.g. dates in March, January and March
                    // give 전체, 1월, 3월.
                    var months = this.dateItems.Select(item => item.IssueDate.Month).Distinct().OrderBy(item => item);

                    foreach (var item in months)
                        this.Months.Add(string.Format("{0:d}월", item));
                }
                else
                {
                    // Every month is listed, including months that have no records.
                    for (var month = 1; month <= 12; month++)
                        this.Months.Add(string.Format("{0:d}월", month));
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, true);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 데이터를 보여준다.
        /// </summary>
        private void ShowData()
        {
            try
            {
                // Cleared first, so stale rows disappear even when the method returns early or
                // fails partway.
                this.Record.Clear();

                if (string.IsNullOrWhiteSpace(this.SelectedMonth)) { return; }

                if (this.SelectedMonth.Equals("전체"))
                {
                    foreach (var item in this.dateItems)
                        this.Record.Add(item);
                }
                else
                {
                    // Takes the first run of digits in the label, e.g. 11월 gives 11.
                    var month = int.Parse(Regex.Matches(this.SelectedMonth, @"\d+")[0].ToString());
                    var records = this.dateItems.Where(item => item.IssueDate.Month == month);

                    if (this.ShowOnlyAvailableDate)
                    {
                        foreach (var record in records)
                            this.Record.Add(record);

                        // Available-dates mode stops here with only the stored dates of that
                        // month.
                        return;
                    }

                    // 업무를 수행하지 않은 날짜도 표시해야 하는 경우.
                    var lastDay = System.DateTime.DaysInMonth(this.SelectedYear, month);

                    // DaysInMonth accounts for leap years, e.g. February 2024 gives 29 rows.
                    for (var i = 1; i <= lastDay; i++)
                    {
                        // Builds a yyyyMMdd string, e.g. year 2024, month 2, day 5 gives 20240205,
                        // and parses it back into that day.
                        var s = string.Format("{0:d4}{1:d2}{2:d2}", this.SelectedYear, month, i);
                        var date = System.DateTime.ParseExact(s, "yyyyMMdd", null);
                        // SingleOrDefault yields null for a day with no record, and throws if the
                        // cache holds two items for the same day, which the catch then reports.
                        var dateItem = this.dateItems.SingleOrDefault(item => item.IssueDate.Date.Equals(date.Date));

                        // A day without a record gets a new item carrying only its date string, so
                        // every day of the month appears in the list.
                        if (dateItem == null)
                        {
                            dateItem = new RecordDateItem();
                            dateItem.IssueDateString = date.ToString("yyyyMMdd");
                        }

                        this.Record.Add(dateItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, true);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
