/*
 * A Grid that draws a one-pixel black border around itself and a line at each boundary between
 * rows and between columns. Each line is placed by summing the measured sizes of the rows or
 * columns before it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvveVia.Wpf.Controls
{
    /// <summary>
    /// 셀 경계선을 그리는 Grid (결재란 등)
    /// </summary>
    public class GridWithLineControl : Grid
    {
        /// <summary>
        /// 바깥 테두리와 각 행, 열 경계선을 그린다.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            var pen = new Pen(Brushes.Black, 1);
            double width = ActualWidth, height = ActualHeight;

            dc.DrawRectangle(null, pen, new Rect(0, 0, width, height));

            double y = 0;
            // The loop stops one short of the count because the last boundary is the outer border
            // already drawn. For example, three rows of height 20 give lines at y = 20 and y = 40.
            for (int i = 0; i < RowDefinitions.Count - 1; i++)
            {
                y += RowDefinitions[i].ActualHeight;
                dc.DrawLine(pen, new Point(0, y), new Point(width, y));
            }

            double x = 0;
            for (int i = 0; i < ColumnDefinitions.Count - 1; i++)
            {
                x += ColumnDefinitions[i].ActualWidth;
                dc.DrawLine(pen, new Point(x, 0), new Point(x, height));
            }
        }
    }
}
