/*
 * Writes one day's issue record to an Excel worksheet as a fixed eight-column report, then saves
 * it to the given path. SaveToExcel is the entry point. It creates the workbook through the base
 * class, then calls the Add methods from top to bottom. Each Add method takes the first row it may
 * write and returns the row after its last one, so one row counter threads through every step. The
 * order matters because each section's position depends on the rows used above it, above all the
 * issue list, whose length comes from the data. All methods write to the inherited workSheet,
 * which must exist before any of them run.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using RalvaLia.Model;

using EvveVia;
using EvveVia.Configurations;
using EvveVia.Log4net;
using EvveVia.Hangul;

namespace RalvaLia.Excel
{
    class ExcelWithCertName : ExcelBase
    {
        public static void SaveToExcel(Setting setting, IssueRecord record, IEnumerable<TableRecord> actualRecord, string excelPath)
        {
            var excel = new ExcelWithCertName();

            // Create sits before the try block, and every Add method below uses workSheet, so it
            // has to run first.
            excel.Create();

            try
            {
                // Excel rows start at 1. Trace: the title uses rows 1 and 2 and returns 4, and the
                // five info lines fill rows 4 to 8, leaving row at 9.
                int row = 1;

                row = excel.AddTitle(row);
                row = excel.AddDeptInfo("부서명 : " + setting.DeptName ?? "", row);
                row = excel.AddDeptInfo("담당자 : " + setting.OfficerName ?? "", row);
                row = excel.AddDeptInfo("기기번호 : " + setting.MachineId ?? "", row);
                // Dates are formatted with the current culture, so ddd gives that culture's
                // abbreviated weekday name.
                row = excel.AddDeptInfo("발급일자 : " + record.IssueDate.ToString("yyyy년MM월dd일(ddd)"), row);
                row = excel.AddDeptInfo("기기시간 : " + record.ImportDateTime.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초"), row);

                // The +1 leaves row 9 blank in the trace, so the previous annual total lands on
                // row 10 and 11 comes back.
                row = excel.AddPrevAnnually(record.Summary.PrevAnnuallyFee, row + 1);

                // Continuing with three list items: the header takes rows 11 and 12, the items 13
                // to 15, and the summary 16 to 18, leaving row at 19.
                row = excel.AddHeader(row);
                row = excel.AddIssueList(actualRecord, row);
                row = excel.AddSummary(record.Summary, row);

                // With card amounts on, AddCardData skips row 19, writes row 20 and returns 21.
                // Otherwise the print time goes directly under the annual total row.
                if (setting.UsingCardAmount)
                {
                    row = excel.AddCardData(record.Card, row);
                }

                excel.AddPrintTime(row);

                // Save runs inside the try, so a failure in any earlier step skips saving but
                // still reaches Close.
                excel.Save(excelPath);
            }
            finally
            {
                // Close runs even when a step or the save throws, so the program and its objects
                // are released.
                excel.Close();
            }
        }

        /// <summary>
        /// Writes the title and subtitle on consecutive rows merged across columns 1 to 8. The
        /// return leaves one blank row, so a call with row 1 returns 4.
        /// </summary>
        public int AddTitle(int row)
        {
            this.workSheet.Cells[row, 1] = "수입증지 발행 관리 대장";
            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            cells.Merge();
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            cells.Font.Size = 16;

            row++;
            this.workSheet.Cells[row, 1] = "(자동 인증기에 의한 수입증지 발행 내역)";
            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            cells.Merge();
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            cells.Font.Size = 14;

            return row + 2;
        }

        /// <summary>
        /// Each info line is a single row merged across columns 1 to 8, so the text spans the full
        /// report width.
        /// </summary>
        public int AddDeptInfo(string text, int row)
        {
            this.workSheet.Cells[row, 1] = text;
            var range = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            range.Merge();

            return row + 1;
        }

        /// <summary>
        /// Hands the previous annual amount to AddSum with only a top edge, making one boxed row
        /// above the header.
        /// </summary>
        public int AddPrevAnnually(decimal amount, int row)
        {
            AddSum("전일 연계", amount, row, true, false);

            return row + 1;
        }

        /// <summary>
        /// Builds a two-row header. Columns 1 and 2 are each merged down both rows. Columns 3 to 8
        /// get a group label in the first row over count and amount subheadings in the second.
        /// </summary>
        public int AddHeader(int row)
        {
            // Indexing a range, as in cells[1, 1], is relative to its top-left cell, so this
            // writes at (row, 1).
            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row + 1, 1)];

            cells[1, 1] = "[단축키] 발급서류명";
            cells.Merge();
            cells.ColumnWidth = 20;

            cells = this.workSheet.Range[GetCell(row, 2), GetCell(row + 1, 2)];
            cells[1, 1] = "증지 금액";
            cells.Merge();
            cells.ColumnWidth = 10;

            cells = this.workSheet.Range[GetCell(row, 3), GetCell(row, 4)];
            cells[1, 1] = "총 발행";
            cells.Merge();

            cells = this.workSheet.Range[GetCell(row, 5), GetCell(row, 6)];
            cells[1, 1] = "결손";
            cells.Merge();

            cells = this.workSheet.Range[GetCell(row, 7), GetCell(row, 8)];
            cells[1, 1] = "실 발행";
            cells.Merge();

            // Index 0, 1 and 2 give the column pairs 3-4, 5-6 and 7-8. The count column is set 8
            // wide and the amount column 13 wide.
            for (int index = 0; index < 3; index++)
            {
                int col = 3 + index * 2;

                ((Microsoft.Office.Interop.Excel.Range)this.workSheet.Cells[row + 1, col]).ColumnWidth = 8;
                this.workSheet.Cells[row + 1, col] = "건수";
                col++;

                ((Microsoft.Office.Interop.Excel.Range)this.workSheet.Cells[row + 1, col]).ColumnWidth = 13;
                this.workSheet.Cells[row + 1, col] = "금액";
            }

            // Colour, centring and borders cover the whole two-row block. All lines are
            // continuous, and only the outer left and right edges are medium.
            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row + 1, 8)];
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
            cells.Interior.ColorIndex = (int)Colors.Yellow;

            var borders = cells.Borders;
            borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            // EntireColumn is 1-based here, so indexes 3 to 8 are sheet columns 3 to 8. Odd
            // columns get the count suffix and even columns the amount suffix. Because whole
            // columns are passed, the rows written later by AddIssueList, AddSummary and
            // AddCardData lie inside the styled range.
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[3], "건");
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[4], "원");
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[5], "건");
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[6], "원");
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[7], "건");
            SetNumberStyle((Microsoft.Office.Interop.Excel.Range)cells.EntireColumn[8], "원");

            return row + 2;
        }

        /// <summary>
        /// Writes one row per record starting at row and returns the row after the last one. Three
        /// items at row 13 fill 13 to 15 and return 16.
        /// </summary>
        public int AddIssueList(IEnumerable<TableRecord> certlist, int row)
        {
            // For a sequence that doesn't implement IList, Count and each ElementAt call enumerate
            // from the start, so the sequence must yield the same items every time.
            int count = certlist.Count();
            // With an empty list, count is 0, so this range runs from row - 1 to row and the
            // method returns row unchanged.
            var cells = workSheet.Range[GetCell(row, 1), GetCell(row + count - 1, 8)];

            for (int index = 1; index <= count; index++)
            {
                var item = certlist.ElementAt(index - 1);

                cells[index, 1] = item.CertNameWithKey;
                cells[index, 2] = item.FeeWithFeeType;
                ((Microsoft.Office.Interop.Excel.Range)cells[index, 2]).HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;

                // The loop index is the row inside the range, and 3 is the first count column
                // handed to SetCount.
                SetCount(item, cells, index, 3);
            }

            // Lines are continuous with medium outer left and right edges, matching the header
            // block above.
            var borders = cells.Borders;
            borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            return row + count;
        }

        /// <summary>
        /// Writes the daily total row, then the monthly and annual rows, and returns the row after
        /// the annual one. At row 16 it fills rows 16 to 18 and returns 19.
        /// </summary>
        public int AddSummary(TableSummary summary, int row)
        {
            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 2)];
            cells[1, 1] = "일  계";
            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 1], Colors.LightGray);
            cells.Merge();

            // A full-width range lets cells[1, 3] to cells[1, 8] line up with the header pairs:
            // total, deficit, then actual count and amount.
            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            cells[1, 3] = summary.TotalCount;
            cells[1, 4] = summary.TotalFee;
            cells[1, 5] = summary.DeficitCount;
            cells[1, 6] = summary.DeficitFee;
            cells[1, 7] = summary.ActualCount;
            cells[1, 8] = summary.ActualFee;

            var borders = cells.Borders;
            borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            // The medium top edge separates the daily total from the item rows above it.
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            row = row + 1;

            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 1)];
            // Column 1 is coloured before AddSum writes the title there and merges it with column
            // 2.
            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 1], Colors.LightGray);
            AddSum("월  계", summary.MonthlyFee, row, true, false);

            row++;

            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 1)];
            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 1], Colors.LightGray);
            // Only the annual row draws a medium bottom edge, closing the summary box that the
            // daily row opened at its top.
            AddSum("연  계", summary.AnnuallyFee, row, true, true);

            return row + 1;
        }

        /// <summary>
        /// Writes one labelled amount row: the title merged over columns 1 and 2 and the amount
        /// text merged over 3 to 8. The row has medium left and right edges and an optional medium
        /// top and bottom.
        /// </summary>
        private void AddSum(string title, decimal amount, int row,
            bool drawTopLine, bool drawBottomLine)
        {
            // Shows the amount with n0, which groups digits and drops decimals, followed by the
            // Number2Hangle text in parentheses. n0 rounds while the cast to long truncates, so
            // 1234.6 shows as 1,235 but 1234 is converted. An amount beyond the long range makes
            // the cast throw OverflowException.
            string amountText = $"\\{amount:n0} ({EvveVia.Converter.Number2Hangle((long)amount, true)})";
            
            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 2)];

            cells[1, 1] = title;
            cells.Merge();
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;

            cells = this.workSheet.Range[GetCell(row, 3), GetCell(row, 8)];
            cells[1, 1] = amountText;
            cells.Merge();
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

            // Borders cover the whole row, so a continuous inner line divides the title block from
            // the amount block.
            cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            var borders = cells.Borders;
            borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;

            if (drawTopLine)
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            if (drawBottomLine)
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
        }

        /// <summary>
        /// Skips one row, writes the payment amounts on the next and returns the row after it.
        /// Called with 19, it writes row 20 and returns 21.
        /// </summary>
        public int AddCardData(TableCard record, int row)
        {
            row = row + 1;

            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 2)];
            cells[1, 1] = "● 금일 결제별 금액";
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            cells.Merge();

            // In this range, cells[1, 1], [1, 3] and [1, 5] are sheet columns 3, 5 and 7, which
            // hold the credit card, transport card and cash labels. Their amounts sit to the right
            // in columns 4, 6 and 8.
            cells = this.workSheet.Range[GetCell(row, 3), GetCell(row, 8)];
            cells[1, 1] = "신용카드";
            cells[1, 2] = record.CreditAmount;

            cells[1, 3] = "교통카드";
            cells[1, 4] = record.TCardAmount;

            cells[1, 5] = "현금";
            cells[1, 6] = record.CashAmount;

            // All four outer edges are medium because this row stands alone below the summary,
            // after a blank row.
            var borders = cells.Borders;
            borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
            borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 1], Colors.LightGray);
            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 3], Colors.LightGray);
            SetColorCenter((Microsoft.Office.Interop.Excel.Range)cells[1, 5], Colors.LightGray);

            return row + 1;
        }

        /// <summary>
        /// Writes a right-aligned print stamp across merged columns 1 to 8. It takes the current
        /// clock, unlike the machine time line, which comes from record.ImportDateTime.
        /// </summary>
        public void AddPrintTime(int row)
        {
            var cells = this.workSheet.Range[GetCell(row, 1), GetCell(row, 8)];
            cells.Merge();
            cells.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
            cells.Cells[1, 1] = "출력일시 : " + DateTime.Now.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초");
        }
    }
}
