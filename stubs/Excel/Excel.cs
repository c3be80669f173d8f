// Stand-in for the Excel automation interop (Microsoft.Office.Interop.Excel), which needs Excel
// itself: only the members RalvaLia's two exporters call. The sheet is kept as a model of values,
// merges, alignments, fills, fonts, borders, widths and number formats, and SaveAs writes it as a
// real .xls workbook through NPOI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131, xlHAlignRight = -4152 }

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10 }

    public enum XlBorderWeight { xlThin = 2, xlMedium = -4138 }

    public enum XlFileFormat { xlWorkbookNormal = -4143 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        /// <summary>
        /// In this stub the value is only stored; in Excel, setting Visible shows or hides the
        /// Excel window.
        /// </summary>
        public bool Visible { get; set; }

        public bool UserControl { get; set; }

        public Workbooks Workbooks { get; private set; }

        /// <summary>
        /// Empty in this stub; Excel's Quit ends the Excel application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// The template argument is ignored, and every call returns a new workbook with one empty
        /// sheet; Excel's Add uses the template to decide what the new workbook holds.
        /// </summary>
        public Workbook Add(object template)
        {
            return new Workbook();
        }
    }

    public class Sheets
    {
    }

    public class Worksheets : Sheets
    {
    }

    public class Workbook
    {
        readonly Worksheet sheet = new Worksheet();

        /// <summary>
        /// Always the workbook's only sheet, since this stub has no way to add or switch sheets.
        /// </summary>
        public object ActiveSheet { get { return sheet; } }

        /// <summary>
        /// Only filename is used: the format, passwords, access mode and other options are ignored,
        /// and the sheet is always written through NPOI as an .xls workbook, whereas Excel applies
        /// those arguments.
        /// </summary>
        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword, object readOnlyRecommended, object createBackup,
            XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            using (var stream = File.Create((string)filename))
            {
                sheet.ToWorkbook().Write(stream);
            }
        }

        /// <summary>
        /// Empty in this stub, so saveChanges and filename have no effect; Excel's Close closes the
        /// workbook and can save it.
        /// </summary>
        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }

    /// <summary>What one cell holds; a null member means not set.</summary>
    class CellModel
    {
        public object Value;
        public XlHAlign? Align;
        public int? ColorIndex;
        public double? FontSize;
        public string NumberFormat;
        public readonly XlBorderWeight?[] Borders = new XlBorderWeight?[4]; // left, top, bottom, right

        public string StyleKey(string columnFormat)
        {
            return string.Join("|", Align, ColorIndex, FontSize, NumberFormat ?? columnFormat, string.Join(",", Borders));
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, CellModel> CellModels = new Dictionary<Tuple<int, int>, CellModel>();
        internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
        internal readonly Dictionary<int, string> ColumnFormats = new Dictionary<int, string>();
        internal readonly List<Tuple<int, int, int, int>> Merges = new List<Tuple<int, int, int, int>>();

        public Worksheet()
        {
            Range = new RangeIndexer(this, 1, 1);
        }

        /// <summary>All cells; Cells[row, column] is one cell.</summary>
        public Range Cells { get { return new Range(this, 1, 1, 65536, 256); } }

        /// <summary>Range["A1", "G2"]</summary>
        public RangeIndexer Range { get; private set; }

        internal CellModel Cell(int row, int col)
        {
            CellModel cell;
            var key = Tuple.Create(row, col);
            if (!CellModels.TryGetValue(key, out cell))
                CellModels[key] = cell = new CellModel();
            return cell;
        }

        internal IWorkbook ToWorkbook()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            var styles = new Dictionary<string, ICellStyle>();
            var fonts = new Dictionary<double, IFont>();
            var format = book.CreateDataFormat();

            foreach (var width in ColumnWidths)
                sheet.SetColumnWidth(width.Key - 1, (int)(width.Value * 256));

            foreach (var item in CellModels.OrderBy(c => c.Key.Item1).ThenBy(c => c.Key.Item2))
            {
                var row = sheet.GetRow(item.Key.Item1 - 1) ?? sheet.CreateRow(item.Key.Item1 - 1);
                var cell = row.CreateCell(item.Key.Item2 - 1);
                var model = item.Value;
                if (model.Value is string)
                    cell.SetCellValue((string)model.Value);
                else if (model.Value != null)
                    cell.SetCellValue(Convert.ToDouble(model.Value));

                string columnFormat;
                ColumnFormats.TryGetValue(item.Key.Item2, out columnFormat);
                var key = model.StyleKey(columnFormat);
                ICellStyle style;
                if (!styles.TryGetValue(key, out style))
                {
                    styles[key] = style = book.CreateCellStyle();
                    if (model.Align.HasValue)
                        style.Alignment = model.Align == XlHAlign.xlHAlignCenter ? HorizontalAlignment.Center : model.Align == XlHAlign.xlHAlignLeft ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                    if (model.ColorIndex.HasValue)
                    {
                        // Excel's palette index n is HSSF's palette index n + 7.
                        style.FillForegroundColor = (short)(model.ColorIndex.Value + 7);
                        style.FillPattern = FillPattern.SolidForeground;
                    }
                    if (model.FontSize.HasValue)
                    {
                        IFont font;
                        if (!fonts.TryGetValue(model.FontSize.Value, out font))
                        {
                            fonts[model.FontSize.Value] = font = book.CreateFont();
                            font.FontHeightInPoints = model.FontSize.Value;
                        }
                        style.SetFont(font);
                    }
                    if ((model.NumberFormat ?? columnFormat) != null)
                        style.DataFormat = format.GetFormat(model.NumberFormat ?? columnFormat);
                    style.BorderLeft = ToBorder(model.Borders[0]);
                    style.BorderTop = ToBorder(model.Borders[1]);
                    style.BorderBottom = ToBorder(model.Borders[2]);
                    style.BorderRight = ToBorder(model.Borders[3]);
                }
                cell.CellStyle = style;
            }

            foreach (var merge in Merges)
                sheet.AddMergedRegion(new CellRangeAddress(merge.Item1 - 1, merge.Item3 - 1, merge.Item2 - 1, merge.Item4 - 1));
            return book;
        }

        static BorderStyle ToBorder(XlBorderWeight? weight)
        {
            return weight == null ? BorderStyle.None : weight == XlBorderWeight.xlMedium ? BorderStyle.Medium : BorderStyle.Thin;
        }

        /// <summary>A1-style address, 1-based (row, column).</summary>
        internal static Tuple<int, int> ParseAddress(string address)
        {
            int col = 0, i = 0;
            for (; i < address.Length && char.IsLetter(address[i]); i++)
                col = col * 26 + (char.ToUpperInvariant(address[i]) - 'A' + 1);
            return Tuple.Create(int.Parse(address.Substring(i)), col);
        }
    }

    /// <summary>The indexed property Worksheet.Range and Range.get_Range: addresses relative to an origin.</summary>
    public class RangeIndexer
    {
        readonly Worksheet sheet;
        readonly int originRow, originCol;

        internal RangeIndexer(Worksheet sheet, int originRow, int originCol)
        {
            this.sheet = sheet;
            this.originRow = originRow;
            this.originCol = originCol;
        }

        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                var first = Worksheet.ParseAddress((string)cell1);
                var last = Worksheet.ParseAddress((string)(cell2 ?? cell1));
                return new Range(sheet, originRow + first.Item1 - 1, originCol + first.Item2 - 1, originRow + last.Item1 - 1, originCol + last.Item2 - 1);
            }
        }
    }

    public class Range
    {
        readonly Worksheet sheet;
        readonly int row1, col1, row2, col2;
        readonly bool wholeColumns;

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2, bool wholeColumns = false)
        {
            this.sheet = sheet;
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
            this.wholeColumns = wholeColumns;
        }

        IEnumerable<CellModel> EachCell()
        {
            for (int r = row1; r <= row2; r++)
                for (int c = col1; c <= col2; c++)
                    yield return sheet.Cell(r, c);
        }

        /// <summary>
        /// [row, column] is one cell relative to the range; setting it sets the cell's value. On a
        /// range of whole columns a single index is the n-th column.
        /// </summary>
        public object this[object rowIndex, object columnIndex = null]
        {
            get
            {
                if (columnIndex == null && wholeColumns)
                {
                    var col = col1 + Convert.ToInt32(rowIndex) - 1;
                    return new Range(sheet, row1, col, row2, col, true);
                }
                var r = row1 + Convert.ToInt32(rowIndex) - 1;
                var c = col1 + Convert.ToInt32(columnIndex ?? 1) - 1;
                return new Range(sheet, r, c, r, c);
            }
            set
            {
                sheet.Cell(row1 + Convert.ToInt32(rowIndex) - 1, col1 + Convert.ToInt32(columnIndex ?? 1) - 1).Value = value;
            }
        }

        public Range Cells { get { return this; } }

        public Range EntireColumn { get { return new Range(sheet, 1, col1, 65536, col2, true); } }

        public Range get_Range(object cell1, object cell2)
        {
            return new RangeIndexer(sheet, row1, col1)[cell1, cell2];
        }

        public void Merge()
        {
            sheet.Merges.Add(Tuple.Create(row1, col1, row2, col2));
        }

        /// <summary>
        /// This stub gives only a setter, while in Excel HorizontalAlignment can also be read.
        /// </summary>
        public object HorizontalAlignment
        {
            set { foreach (var cell in EachCell()) cell.Align = (XlHAlign)value; }
        }

        public object ColumnWidth
        {
            set
            {
                for (int c = col1; c <= col2; c++)
                    sheet.ColumnWidths[c] = Convert.ToDouble(value);
            }
        }

        /// <summary>On whole columns the format is the columns' own, which cells written later take.</summary>
        public object NumberFormat
        {
            set
            {
                if (wholeColumns)
                {
                    for (int c = col1; c <= col2; c++)
                        sheet.ColumnFormats[c] = (string)value;
                }
                else
                {
                    foreach (var cell in EachCell()) cell.NumberFormat = (string)value;
                }
            }
        }

        public Font Font { get { return new Font(this); } }

        public Interior Interior { get { return new Interior(this); } }

        public Borders Borders { get { return new Borders(this); } }

        internal void SetEach(Action<CellModel> action)
        {
            foreach (var cell in EachCell()) action(cell);
        }

        /// <summary>Sets the weight of one outer edge of the range.</summary>
        internal void SetEdge(XlBordersIndex edge, XlBorderWeight weight)
        {
            for (int r = row1; r <= row2; r++)
                for (int c = col1; c <= col2; c++)
                {
                    if (edge == XlBordersIndex.xlEdgeLeft && c == col1) sheet.Cell(r, c).Borders[0] = weight;
                    if (edge == XlBordersIndex.xlEdgeTop && r == row1) sheet.Cell(r, c).Borders[1] = weight;
                    if (edge == XlBordersIndex.xlEdgeBottom && r == row2) sheet.Cell(r, c).Borders[2] = weight;
                    if (edge == XlBordersIndex.xlEdgeRight && c == col2) sheet.Cell(r, c).Borders[3] = weight;
                }
        }
    }

    public class Font
    {
        readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public object Size
        {
            set { range.SetEach(cell => cell.FontSize = Convert.ToDouble(value)); }
        }
    }

    public class Interior
    {
        readonly Range range;

        internal Interior(Range range)
        {
            this.range = range;
        }

        public object ColorIndex
        {
            set { range.SetEach(cell => cell.ColorIndex = Convert.ToInt32(value)); }
        }
    }

    public class Borders
    {
        readonly Range range;

        internal Borders(Range range)
        {
            this.range = range;
        }

        /// <summary>A continuous line on every edge of every cell of the range, thin unless already set.</summary>
        public object LineStyle
        {
            set
            {
                range.SetEach(cell =>
                {
                    for (int i = 0; i < cell.Borders.Length; i++)
                        cell.Borders[i] = cell.Borders[i] ?? XlBorderWeight.xlThin;
                });
            }
        }

        public Border this[XlBordersIndex index]
        {
            get { return new Border(range, index); }
        }
    }

    public class Border
    {
        readonly Range range;
        readonly XlBordersIndex index;

        internal Border(Range range, XlBordersIndex index)
        {
            this.range = range;
            this.index = index;
        }

        public object Weight
        {
            set { range.SetEdge(index, (XlBorderWeight)value); }
        }
    }
}
