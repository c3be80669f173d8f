/*
 * Base window for one report page: a subclass supplies a Grid from its layout, and SetData fills
 * that grid's rows with per-fee records, the header fields and, on the page where the records end,
 * the totals. Page capacity comes from the grid's row count: the last three rows are kept for the
 * totals block, and the first page gives one more row to its header. SetData returns the index
 * where the next page should start, or -1 once the totals have been placed, and the caller numbers
 * the pages afterwards with SetPageNo. Subclasses expose their controls through the abstract
 * getters, and the header and card-amount getters may leave a control null to skip that field.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalvaLia.Report
{
    public abstract class ReportBaseWindow : Window
    {
        /// <summary>
        /// isFirstPage selects the first-page layout, where records start one row lower and the
        /// previous-year amount is drawn.
        /// </summary>
        public ReportBaseWindow(bool isFirstPage)
        {
            IsFirstPage = isFirstPage;
        }

        private Grid ContentParent;

        private bool IsFirstPage;

        private Model.IssueRecord Record;

        private Model.Setting Setting;

        protected abstract Grid GetContentParent();

        protected abstract TextBlock GetPageNo();

        public abstract Canvas GetCanvas();

        protected abstract void GetSignBox(ref Grid signBox, ref TextBlock sign1, ref TextBlock sign2, ref TextBlock sign3, ref TextBlock sign4, ref TextBlock sign5);

        protected abstract void GetBasicInfo(ref TextBlock dept, ref TextBlock officerName, ref TextBlock machineId, ref TextBlock issueDate, ref TextBlock importDate, ref TextBlock printTime);

        protected abstract void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash);

        private int RecordStartIndex;

        private int RecordStartRow;

        /// <summary>
        /// The number of records that fit while still leaving the three totals rows free.
        /// </summary>
        private int CanDrawRecordCountWithSummary;

        /// <summary>
        /// The number of records that fit when records run to the grid's last row and no totals are
        /// shown.
        /// </summary>
        private int CanDrawRecordCountWithFull;

        private bool OnlyPerFee = true;

        /// <summary>
        /// SummaryStartRow is the first of the three totals rows: counts and amounts, then the
        /// monthly amount, then the annual amount.
        /// </summary>
        private int TotalRow, TotalCol, SummaryStartRow = -1;

        public void SetData(Model.IssueRecord record, DateTime printTime, Model.Setting setting, int recordStartIndex, bool onlyPerFee, out int nextRecordIndex, bool drawTotal = true)
        {
            ContentParent = GetContentParent();

            Record = record;

            this.Setting = setting;
            OnlyPerFee = onlyPerFee;
            RecordStartIndex = recordStartIndex;

            TotalRow = ContentParent.RowDefinitions.Count;
            TotalCol = ContentParent.ColumnDefinitions.Count;
            RecordStartRow = IsFirstPage ? 3 : 2;

            SummaryStartRow = TotalRow - 3;

            // Example for a 30-row grid: the first page holds 27 records in rows 3 to 29, or 24 in
            // rows 3 to 26 with totals in rows 27 to 29. A later page holds 28 records, or 25 with
            // totals.
            CanDrawRecordCountWithFull = TotalRow - 2;
            if (IsFirstPage)
                CanDrawRecordCountWithFull--;

            CanDrawRecordCountWithSummary = CanDrawRecordCountWithFull - 3;

            int count = record.Record.Count() - recordStartIndex;
            #region 총실적 마지막 행인지 체크
            // With 25 records on that first page, 25 exceeds 24 but not 27, so all 25 are drawn,
            // the totals stay hidden, and nextRecordIndex becomes the record count. The next page
            // then sees zero remaining records and shows the totals alone.
            if (count <= CanDrawRecordCountWithSummary)
            {
                //총실적을 나타내야 하는 경우
                nextRecordIndex = -1;
            }
            else if (count <= CanDrawRecordCountWithFull)
            {
                nextRecordIndex = record.Record.Count();
            }
            else
            {
                // Too many records for one page: exactly a full page is drawn, and the next page
                // continues with the record right after it.
                nextRecordIndex = recordStartIndex + CanDrawRecordCountWithFull;
                count = CanDrawRecordCountWithFull;
            }
            #endregion

            // When the start index equals the count, Skip yields nothing, so only the header and
            // possibly the totals are drawn.
            if (recordStartIndex <= record.Record.Count())
            {
                var records = record.Record.Skip(recordStartIndex).Take(count);
                for (int i = 0; i < records.Count(); i++)
                {
                    // Record i goes in grid row RecordStartRow + i.
                    DrawRecord(records.ElementAt(i), RecordStartRow + i);
                }
            }

            SetBasicInfo(printTime);

            if (IsFirstPage)
            {
                DrawPrevAnnually();
            }

            // With drawTotal false the totals stay hidden even when they would fit, yet
            // nextRecordIndex is still -1. GetReport in ReportUtils relies on this to move the
            // totals to another page.
            if (nextRecordIndex == -1 && drawTotal) //다음 레코드가 없을때.
            {
                SetTotalVisibility(Visibility.Visible);
                DrawTotal();
                DrawCardAmount();
            }
            else
            {
                SetTotalVisibility(Visibility.Hidden);
            }
        }

        /// <summary>
        /// Shows the page as "(current/total)", for example "(2/3)"; a layout without a page-number
        /// block is skipped.
        /// </summary>
        public void SetPageNo(int currentPage, int totalPage)
        {
            var tb = GetPageNo();
            if (tb != null)
            {
                tb.Text = string.Format("({0}/{1})", currentPage, totalPage);
            }
        }

        /// <summary>
        /// Makes the sign box visible, then fills its text blocks from the names in order.
        /// </summary>
        private void SetSignBox(string[] signNames, Grid signBox, params TextBlock[] sign)
        {
            signBox.Visibility = Visibility.Visible;
            SetSignBox(signNames, sign);
        }

        private void SetSignBox(string[] names, params TextBlock[] tb)
        {
            for (int i = 0; i < tb.Length; i++)
            {
                SetSignBox(names, i, tb[i]);
            }
        }

        /// <summary>
        /// Each block shows the name at its index, or is collapsed when there are fewer names. With
        /// three names, the fourth and fifth blocks collapse, and names beyond the number of blocks
        /// are not shown. The block is used without a null check.
        /// </summary>
        private void SetSignBox(string[] names, int index, TextBlock tb)
        {
            if (names.Length > index)
            {
                tb.Visibility = Visibility.Visible;
                tb.Text = names[index];
            }
            else
            {
                tb.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills one grid row from left to right. The certificate name column appears only when
        /// OnlyPerFee is false, followed by fee, counts and amounts with 건 or 원 suffixes, so the
        /// row uses seven or eight columns. A rule is then drawn under the row across every column.
        /// </summary>
        private void DrawRecord(Model.TableRecord record, int row)
        {
            int col = 0;
            if (!OnlyPerFee)
                DrawTextBlock(record.CertNameWithKey, row, col++, HorizontalAlignment.Left);
            DrawTextBlock(record.FeeWithFeeType, row, col++, HorizontalAlignment.Center);
            DrawTextBlock((EvveVia.Converter.ToCommaString(record.TotalCount)) + "건", row, col++, HorizontalAlignment.Right);
            DrawTextBlock(EvveVia.Converter.ToCommaString(record.TotalAmount) + "원", row, col++, HorizontalAlignment.Right);
            DrawTextBlock(EvveVia.Converter.ToCommaString(record.DeficitCount) + "건", row, col++, HorizontalAlignment.Right);
            DrawTextBlock(EvveVia.Converter.ToCommaString(record.DeficitAmount) + "원", row, col++, HorizontalAlignment.Right);
            DrawTextBlock(EvveVia.Converter.ToCommaString(record.ActualCount) + "건", row, col++, HorizontalAlignment.Right);
            DrawTextBlock(EvveVia.Converter.ToCommaString(record.ActualAmount) + "원", row, col, HorizontalAlignment.Right);
            DrawLine(row, 0, TotalCol);
        }

        /// <summary>
        /// Writes a literal backslash, the amount with group separators and, in parentheses, the
        /// Hangul form from Number2Hangle. The cast to long drops any fraction before that
        /// conversion.
        /// </summary>
        private void DrawKoreanAmount(decimal amount, int row, int col, HorizontalAlignment align = HorizontalAlignment.Left, int colSpan = 1)
        {
            string text = string.Format("\\{0:n0} ({1})", amount, EvveVia.Converter.Number2Hangle((long)amount, true));
            DrawTextBlock(text, row, col, align, colSpan);
        }

        /// <summary>
        /// Draws a 0.5-high black bar at the bottom of row r, starting at column c and spanning
        /// mergeCol columns. Width NaN with Stretch lets the bar fill the whole span.
        /// </summary>
        private void DrawLine(int r, int c, int mergeCol)
        {
            var b = new Rectangle();
            b.Fill = new SolidColorBrush(Colors.Black);
            b.StrokeThickness = 0;
            b.Width = double.NaN;
            b.Height = 0.5;
            b.HorizontalAlignment = HorizontalAlignment.Stretch;
            b.VerticalAlignment = VerticalAlignment.Bottom;
            b.Margin = new Thickness(0);
            Grid.SetRow(b, r);
            Grid.SetColumn(b, c);
            Grid.SetColumnSpan(b, mergeCol);
            ContentParent.Children.Add(b);
        }

        /// <summary>
        /// Adds a text block to the content grid at row r and column c. Left and right alignments
        /// get a 5-unit margin on the aligned side so the text stays off the cell edge.
        /// </summary>
        private void DrawTextBlock(string text, int r, int c, HorizontalAlignment align = System.Windows.HorizontalAlignment.Right, int colSpan = 1)
        {
            TextBlock t = new TextBlock();
            ContentParent.Children.Add(t);
            t.Text = text;
            t.HorizontalAlignment = align;
            switch (align)
            {
                case HorizontalAlignment.Center:
                    t.Margin = new Thickness(0, 0, 0, 0);
                    break;
                case HorizontalAlignment.Left:
                    t.Margin = new Thickness(5, 0, 0, 0);
                    break;
                case HorizontalAlignment.Right:
                    t.Margin = new Thickness(0, 0, 5, 0);
                    break;
                default:
                    t.Margin = new Thickness(0);
                    break;
            }
            t.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(t, c);
            Grid.SetRow(t, r);
            Grid.SetColumnSpan(t, colSpan);
        }


        /// <summary>
        /// Shows or hides every direct child of the content grid whose name contains DSUM in any
        /// letter case, which is how the totals labels in the layout are toggled. Unnamed elements
        /// have an empty name and never match.
        /// </summary>
        private void SetTotalVisibility(Visibility visibility)
        {
            FrameworkElement tb;
            foreach (var control in ContentParent.Children)
            {
                tb = control as FrameworkElement;
                if (tb != null && tb.Name.ToUpper().Contains("DSUM"))
                {
                    tb.Visibility = visibility;
                }
            }
        }

        /// <summary>
        /// 상단의 기본정보(부서명, 발행일자등) 를 설정
        /// </summary>
        private void SetBasicInfo(DateTime printTime)
        {
            TextBlock sign1, sign2, sign3, sign4, sign5;
            Grid signBox = null;
            sign5 = sign4 = sign3 = sign2 = sign1 = null;
            // The locals start null, so any block a subclass does not assign stays null and is
            // skipped below.
            GetSignBox(ref signBox, ref sign1, ref sign2, ref sign3, ref sign4, ref sign5);
            if (signBox != null)
            {
                // When there are no sign names, the whole box is hidden rather than left empty.
                if (Setting.SignNames == null || Setting.SignNames.Length == 0)
                {
                    signBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    SetSignBox(Setting.SignNames, signBox, sign1, sign2, sign3, sign4, sign5);
                }
            }

            TextBlock dept, officerName, machineId, issueDate, importDate, printDateTime;
            printDateTime = importDate = issueDate = machineId = officerName = dept = null;
            GetBasicInfo(ref dept, ref officerName, ref machineId, ref issueDate, ref importDate, ref printDateTime);
            if (dept != null)
            {
                dept.Text = Setting.DeptName;
            }
            if (officerName != null)
            {
                officerName.Text = Setting.OfficerName;
            }
            if (machineId != null)
            {
                machineId.Text = Setting.MachineId;
            }
            if (issueDate != null)
            {
                // The (ddd) part uses the current culture's abbreviated day name.
                issueDate.Text = Record.IssueDate.ToString("yyyy년MM월dd일(ddd)");
            }
            if (importDate != null)
            {
                importDate.Text = Record.ImportDateTime.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초");
            }
            if (printDateTime != null)
            {
                printDateTime.Text = printTime.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초");
            }
        }

        /// <summary>
        /// 전년도 마감금액 표시
        /// </summary>
        private void DrawPrevAnnually()
        {
            int col = OnlyPerFee ? 1 : 2;
            // The amount sits on row 0 to the right of the label (one column, or two with the
            // cert-name column) and spans six columns.
            DrawKoreanAmount(Record.Summary.PrevAnnuallyFee, 0, col, HorizontalAlignment.Left, 6);
        }

        /// <summary>
        /// Sets the credit, T-card and cash amounts only on layouts whose GetCardAmount returns
        /// those blocks; a layout that assigns none gets nothing here.
        /// </summary>
        private void DrawCardAmount()
        {
            TextBlock credit, tcard, cash;
            cash = tcard = credit = null;
            GetCardAmount(ref credit, ref tcard, ref cash);
            if (credit != null)
            {
                credit.Text = EvveVia.Converter.ToCommaString(Record.Card.CreditAmount) + "원";
            }
            if (tcard != null)
            {
                tcard.Text = EvveVia.Converter.ToCommaString(Record.Card.TCardAmount) + "원";
            }
            if (cash != null)
            {
                cash.Text = EvveVia.Converter.ToCommaString(Record.Card.CashAmount) + "원";
            }
        }

        /// <summary>
        /// 총실적 그림
        /// </summary>
        private void DrawTotal()
        {
            // Totals start one column to the right of the records' first column, so each count and
            // amount sits under its per-record column.
            int col = OnlyPerFee ? 1 : 2;

            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.TotalCount) + "건", SummaryStartRow, col++);
            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.TotalFee) + "원", SummaryStartRow, col++);
            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.DeficitCount) + "건", SummaryStartRow, col++);
            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.DeficitFee) + "원", SummaryStartRow, col++);
            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.ActualCount) + "건", SummaryStartRow, col++);
            DrawTextBlock(EvveVia.Converter.ToCommaString(Record.Summary.ActualFee) + "원", SummaryStartRow, col++);

            // The monthly and annual amounts take the next two totals rows, each spanning the six
            // value columns.
            DrawKoreanAmount(Record.Summary.MonthlyFee, SummaryStartRow + 1, OnlyPerFee ? 1 : 2, HorizontalAlignment.Left, 6);
            DrawKoreanAmount(Record.Summary.AnnuallyFee, SummaryStartRow + 2, OnlyPerFee ? 1 : 2, HorizontalAlignment.Left, 6);
        }
    }
}
