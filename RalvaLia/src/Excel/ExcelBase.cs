/*
 * Wraps an Excel automation session. Create starts a hidden Excel instance with one new workbook
 * and its active sheet, and derived classes fill that sheet through the protected helpers. Save
 * writes the workbook to disk and Close quits Excel. Each COM object passed through an add
 * overload is recorded in a shared list, which Close releases newest first. Create must run before
 * any member that touches excel, workBook or workSheet, since those fields stay null until then.
 */
using RalvaLia.Model;
using System;
using System.Collections.Generic;

namespace RalvaLia.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    public class ExcelBase
    {
        /// <summary>
        /// Holds every COM wrapper registered through add, in registration order, until Unregister
        /// releases and clears it.
        /// </summary>
        private List<object> _interopObjectList = new List<object>();

        /// <summary>
        /// Maps a 1-based column number to its letter, so only columns 1 to 26 can be addressed.
        /// </summary>
        private const string Digits = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        protected Excel.Application excel;
        protected Excel.Workbook workBook;
        protected Excel.Worksheet workSheet;

        public enum Colors
        {
            Black = 1,
            LightGray = 15, Gray = 16, DarkGray = 56,
            Yellow = 6, LightYellow = 36, Gold = 44,
            LightBlue = 41, Blue = 5, SkyBlue = 33
        }

        public void Create()
        {
            try
            {
                excel = add(new Excel.Application());
            }
            catch (Exception ex)
            {
                // Wraps the failure to start Excel in a new exception and keeps the original as
                // the inner exception.
                throw new Exception("엑셀 모듈을 여는중 오류가 발생하였습니다.\r\n엑셀(2003이상)이 설치되어있는지 확인하여 주십시오.", ex);
            }

            excel.Visible = false;
            workBook = add(excel.Workbooks.Add(""));
            workSheet = add((Excel.Worksheet)workBook.ActiveSheet);
        }

        public void Save(string filePath)
        {
            // Saves with the xlWorkbookNormal format, no read-only recommendation, no backup and
            // an unchanged access mode.
            workBook.SaveAs(filePath, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }

        public void Close()
        {
            excel.Visible = false;
            excel.UserControl = false;

            // Closes without saving changes, so Save must be called first or the written data is
            // lost.
            workBook.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

            excel.Quit();

            // Releases the wrappers only after Quit, so the workbook is no longer in use by Excel.
            Unregister();
        }


        public string GetCell(int row, char col)
        {
            return string.Format("{0}{1}", col, row);
        }

        public string GetCell(int row, int col)
        {
            // For example, row 5 and col 3 read Digits[2], 'C', and give "C5". A col below 1 or
            // above 26 throws IndexOutOfRangeException.
            return string.Format("{0}{1}", Digits[col - 1], row);
        }

        /// <summary>
        /// Writes the record's six totals into consecutive cells relative to the range's top-left
        /// corner. For example, startCol 2 fills columns 2 through 7 of the given row.
        /// </summary>
        protected void SetCount(TableRecord record, Excel.Range range, int row = 1, int startCol = 1)
        {
            range[row, startCol] = record.TotalCount;
            range[row, startCol + 1] = record.TotalAmount;
            range[row, startCol + 2] = record.DeficitCount;
            range[row, startCol + 3] = record.DeficitAmount;
            range[row, startCol + 4] = record.ActualCount;
            range[row, startCol + 5] = record.ActualAmount;
        }

        /// <summary>
        /// Each add overload registers the object for later release and returns it unchanged, so it
        /// can wrap the expression that creates it.
        /// </summary>
        protected Excel.Application add(Excel.Application obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Range add(Excel.Range obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Borders add(Excel.Borders obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Workbook add(Excel.Workbook obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Worksheet add(Excel.Worksheet obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Worksheets add(Excel.Worksheets obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Sheets add(Excel.Sheets obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected Excel.Workbooks add(Excel.Workbooks obj)
        {
            _interopObjectList.Add(obj);
            return obj;
        }

        protected void SetColorCenter(Excel.Range range, Colors color)
        {
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            // The Colors values are used directly as indices into Excel's color palette.
            range.Interior.ColorIndex = (int)color;
        }

        protected void SetNumberStyle(Excel.Range range, string addText = "")
        {
            // Shows whole numbers with thousands separators, so 1234567 appears as 1,234,567,
            // followed by any addText.
            range.NumberFormat = "#,##0" + addText;
        }

        private void Unregister()
        {
            // Walks backwards so objects registered later, such as sheets, are released before the
            // workbook and application registered earlier.
            for (int i = _interopObjectList.Count - 1; i >= 0; i--)
            {
                ReleaseComObject(_interopObjectList[i]);
            }

            _interopObjectList.Clear();
        }

        /// <summary>
        /// Releases all references to the wrapper and ignores any error from the release.
        /// </summary>
        public static void ReleaseComObject(object obj)
        {
            if (obj != null && System.Runtime.InteropServices.Marshal.IsComObject(obj))
            {
                try
                {
                    try
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(obj);
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    obj = null;
                }
            }

            // Collection runs on every call, even for null or non-COM input. The second pass frees
            // objects left behind by the finalizers from the first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
