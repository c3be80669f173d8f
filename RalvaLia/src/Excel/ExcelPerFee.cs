/*
 * Builds a one-sheet Excel report of stamp-issue records through Excel interop: a static entry
 * point creates the workbook, writes blocks from top to bottom, then saves and closes it. Each Add
 * method takes the first free row, writes its block across columns 1 to 7 of the shared workSheet,
 * and returns the next free row. The blocks therefore must run in the order SaveToExcel uses.
 * Column widths and number styles set by the header apply to whole columns, so list and summary
 * rows written later take them on.
 */
using EvveVia;
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaLia.Model;

namespace RalvaLia.Excel
{
	using Excel = Microsoft.Office.Interop.Excel;

	class ExcelPerFee : ExcelBase
	{
		/// <summary>
		/// Card amounts are written only when setting.UsingCardAmount is true; the print-time line
		/// goes in the next free row either way.
		/// </summary>
		public static void SaveToExcel(Setting setting, IssueRecord record, IEnumerable<TableRecord> actualRecord, string excelPath)
		{
			var excel = new ExcelPerFee();
			excel.Create();

			try
			{
				var row = 1;
				// Rows are 1-based worksheet rows. Traced: the title takes rows 1–2 and returns 4,
				// and the five info lines take rows 4–8 and return 9.
				row = excel.AddTitle(row);
				row = excel.AddDeptInfo("부서명 : " + setting.DeptName ?? "", row);
				row = excel.AddDeptInfo("담당자 : " + setting.OfficerName ?? "", row);
				row = excel.AddDeptInfo("기기번호 : " + setting.MachineId ?? "", row);
				row = excel.AddDeptInfo("발급일자 : " + record.IssueDate.ToString("yyyy년MM월dd일(ddd)"), row);
				// The next call is given row + 1, so row 9 stays blank and the carried-over line
				// lands on row 10. The two-row header follows on rows 11–12 and the list starts at
				// row 13.
				row = excel.AddDeptInfo("기기시간 : " + record.ImportDateTime.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초"), row);

				// 전일연계
				row = excel.AddPrevAnnually(record.Summary.PrevAnnuallyFee, row + 1);
				row = excel.AddHeader(row);
				row = excel.AddIssueList(actualRecord, row);
				row = excel.AddSummary(record.Summary, row);
				if(setting.UsingCardAmount)
					row = excel.AddCardData(record.Card, row);
				excel.AddPrintTime(row);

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
		/// Writes the heading and subheading as two merged, centred rows across columns 1–7, then
		/// returns row + 2, which leaves one blank row beneath them.
		/// </summary>
		public int AddTitle(int row)
		{
			workSheet.Cells[row, 1] = "수입증지 발행 관리 대장";
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];
			cell.Merge();
			cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			cell.Font.Size = 16;

			row++;
			workSheet.Cells[row, 1] = "(자동 인증기에 의한 수입증지 발행 내역)";
			cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];
			cell.Merge();
			cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			cell.Font.Size = 14;
			return row + 2;
		}

		/// <summary>
		/// Writes one merged line across columns 1–7 and returns the row below it.
		/// </summary>
		public int AddDeptInfo(string text, int row)
		{
			workSheet.Cells[row, 1] = text;
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];
			cell.Merge();
			return row + 1;
		}

		public int AddPrevAnnually(decimal amount, int row)
		{
			AddSum("전일 연계", amount, row, true, false);
			return row + 1;
		}

		/// <summary>
		/// Builds two header rows: column 1 is merged across both, and columns 2–7 form three
		/// merged titles above count/amount pairs.
		/// </summary>
		public int AddHeader(int row)
		{
			// 증지금액
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row + 1, 1)];
			cell[1, 1] = "증지 금액";
			cell.Merge();
			cell.ColumnWidth = 20;

			// 합계
			cell = workSheet.Range[GetCell(row, 2), GetCell(row, 3)];
			cell[1, 1] = "총 발행";
			cell.Merge();

			// 결손
			cell = workSheet.Range[GetCell(row, 4), GetCell(row, 5)];
			cell[1, 1] = "결손";
			cell.Merge();

			// 실 발행
			cell = workSheet.Range[GetCell(row, 6), GetCell(row, 7)];
			cell[1, 1] = "실 발행";
			cell.Merge();

			// 건수, 금액
			for(int i = 0; i < 3; i++)
			{
				// i = 0, 1, 2 gives the column pairs (2,3), (4,5) and (6,7). Count columns are 8
				// wide and amount columns are 13 wide.
				var col = 2 + i * 2;
				((Excel.Range)workSheet.Cells[row + 1, col]).ColumnWidth = 8;
				workSheet.Cells[row + 1, col] = "건수";
				col++;
				((Excel.Range)workSheet.Cells[row + 1, col]).ColumnWidth = 13;
				workSheet.Cells[row + 1, col] = "금액";
			}

			cell = workSheet.Range[GetCell(row, 1), GetCell(row + 1, 7)];
			cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			cell.Interior.ColorIndex = (int)Colors.Yellow;
			var borders = cell.Borders;
			borders.LineStyle = Excel.XlLineStyle.xlContinuous;
			borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;

			// EntireColumn of the A–G range is indexed from 1, so indexes 2–7 are columns B–G.
			// These styles cover every later row in those columns, with 건 on count columns and 원
			// on amount columns.
			SetNumberStyle((Excel.Range)cell.EntireColumn[2], "건");
			SetNumberStyle((Excel.Range)cell.EntireColumn[3], "원");
			SetNumberStyle((Excel.Range)cell.EntireColumn[4], "건");
			SetNumberStyle((Excel.Range)cell.EntireColumn[5], "원");
			SetNumberStyle((Excel.Range)cell.EntireColumn[6], "건");
			SetNumberStyle((Excel.Range)cell.EntireColumn[7], "원");
			return row + 2;
		}

		/// <summary>
		/// Writes one row per record starting at row, with the fee text centred in column 1 and
		/// SetCount filling from column 2. It returns row + count, so an empty list returns row
		/// unchanged.
		/// </summary>
		public int AddIssueList(IEnumerable<TableRecord> certlist, int row)
		{
			var count = certlist.Count();
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row + count - 1, 7)];

			for(int rowIndex = 1; rowIndex <= count; rowIndex++)
			{
				// Unless certlist is a list, ElementAt walks the sequence from its start for each
				// index.
				var item = certlist.ElementAt(rowIndex - 1);
				// 증지금액
				cell[rowIndex, 1] = item.FeeWithFeeType;
				((Excel.Range)cell[rowIndex, 1]).HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

				SetCount(item, cell, rowIndex, 2);
			}

			var borders = cell.Borders;
			borders.LineStyle = Excel.XlLineStyle.xlContinuous;
			borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlThin;
			borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;

			return row + count;
		}

		/// <summary>
		/// Writes three rows: the daily counts and fees in columns 2–7, then the monthly and annual
		/// amount lines through AddSum. Only the annual line gets a medium bottom edge.
		/// </summary>
		public int AddSummary(TableSummary summary, int row)
		{
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];

			cell[1, 1] = "일  계";
			cell[1, 2] = summary.TotalCount;
			cell[1, 3] = summary.TotalFee;
			cell[1, 4] = summary.DeficitCount;
			cell[1, 5] = summary.DeficitFee;
			cell[1, 6] = summary.ActualCount;
			cell[1, 7] = summary.ActualFee;

			SetColorCenter((Excel.Range)cell[1, 1], Colors.LightGray);
			var borders = cell.Borders;
			borders.LineStyle = Excel.XlLineStyle.xlContinuous;
			borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;
			row++;

			cell = workSheet.Range[GetCell(row, 1), GetCell(row, 1)];
			SetColorCenter((Excel.Range)cell[1, 1], Colors.LightGray);
			AddSum("월  계", summary.MonthlyFee, row, true, false);
			row++;

			cell = workSheet.Range[GetCell(row, 1), GetCell(row, 1)];
			SetColorCenter((Excel.Range)cell[1, 1], Colors.LightGray);
			AddSum("연  계", summary.AnnuallyFee, row, true, true);
			return row + 1;
		}

		/// <summary>
		/// Writes the title in column 1. Columns 2–7 are merged and left-aligned and hold the
		/// amount with thousands separators, followed by Converter.Number2Hangle of the amount cast
		/// to long, which drops any fraction. For example, 12345 gives "\12,345 (", then that text,
		/// then ")".
		/// </summary>
		private void AddSum(string title, decimal amount, int row, bool drawTopLine, bool drawBottomLine)
		{
			var subTitle = $"\\{amount:n0} ({Converter.Number2Hangle((long)amount, true)})";

			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];
			cell[1, 1] = title;
			cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
			// Addresses given to get_Range on a range are relative to its top-left cell, so
			// (1,2)–(1,7) land on columns 2–7 of this row.
			var cell2 = cell.get_Range(GetCell(1, 2), GetCell(1, 7));
			cell2[1, 1] = subTitle;
			cell2.Merge();
			cell2.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
			var borders = cell.Borders;
			borders.LineStyle = Excel.XlLineStyle.xlContinuous;
			if(drawTopLine)
				borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlMedium;
			if(drawBottomLine)
				borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;

		}

		/// <summary>
		/// Increments row first, which leaves a blank row after the summary. It then writes a label
		/// in column 1 and three label/amount pairs in columns 2–7, boxed by medium edges.
		/// </summary>
		public int AddCardData(TableCard record, int row)
		{
			row++;
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 1)];
			((Excel.Range)cell[1, 1]).HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
			cell[1, 1] = "● 결제별 금액";

			cell = workSheet.Range[GetCell(row, 2), GetCell(row, 7)];
			cell[1, 1] = "신용카드";
			cell[1, 2] = record.CreditAmount;
			cell[1, 3] = "교통카드";
			cell[1, 4] = record.TCardAmount;
			cell[1, 5] = "현금";
			cell[1, 6] = record.CashAmount;

			var borders = cell.Borders;
			borders.LineStyle = Excel.XlLineStyle.xlContinuous;
			borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;
			borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlMedium;

			SetColorCenter((Excel.Range)cell[1, 1], Colors.LightGray);
			SetColorCenter((Excel.Range)cell[1, 3], Colors.LightGray);
			SetColorCenter((Excel.Range)cell[1, 5], Colors.LightGray);
			return row + 1;
		}

		/// <summary>
		/// Stamps the current local time, right-aligned in a merged row. It returns nothing because
		/// it is the last block.
		/// </summary>
		public void AddPrintTime(int row)
		{
			var cell = workSheet.Range[GetCell(row, 1), GetCell(row, 7)];
			cell.Merge();
			cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
			cell.Cells[1, 1] = $"출력일시 : {DateTime.Now:yyyy년MM월dd일(ddd) HH시mm분ss초}";
		}
	}
}
