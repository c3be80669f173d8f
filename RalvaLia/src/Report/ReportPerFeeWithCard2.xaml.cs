/*
 * Supplies a report base window with the controls of one page layout. The overrides hand back
 * named elements from the XAML so the base can fill them in. The layout has no signature box and
 * shows only the issue date and print time from the basic info.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalvaLia.Model;

namespace RalvaLia.Report
{
    /// <summary>
    /// 실거래 요약(서명박스 제외a4 5단, 수납카드 내역 포함)
    /// </summary>
    public partial class ReportPerFeeWithCard2 : ReportBaseWindow
    {
        /// <summary>
        /// The false passed to the base constructor marks a later page, as in the other later-page
        /// layouts.
        /// </summary>
        public ReportPerFeeWithCard2() : base(false)
        {
            // Must run first, because it creates the named elements (grContents, canvas, tbCredit
            // and others) that the overrides below return.
            this.InitializeComponent();
        }

        /// <summary>
        /// Left empty, so every ref argument keeps whatever the caller passed and this layout shows
        /// no signature box.
        /// </summary>
        protected override void GetSignBox(ref System.Windows.Controls.Grid signBox, ref System.Windows.Controls.TextBlock sign1, ref System.Windows.Controls.TextBlock sign2, ref System.Windows.Controls.TextBlock sign3, ref System.Windows.Controls.TextBlock sign4, ref System.Windows.Controls.TextBlock sign5)
        { }

        /// <summary>
        /// Only issue date and print time are supplied; dept, officer name, machine id and import
        /// date stay as passed in.
        /// </summary>
        protected override void GetBasicInfo(ref System.Windows.Controls.TextBlock dept, ref System.Windows.Controls.TextBlock officerName, ref System.Windows.Controls.TextBlock machineId, ref System.Windows.Controls.TextBlock issueDate, ref System.Windows.Controls.TextBlock importDate, ref System.Windows.Controls.TextBlock printTime)
        {
            issueDate = IssueDate;
            printTime = PrintDateTime;
        }

        protected override System.Windows.Controls.TextBlock GetPageNo()
        {
            return PageNo;
        }

        protected override System.Windows.Controls.Grid GetContentParent()
        {
            return grContents;
        }

        public override System.Windows.Controls.Canvas GetCanvas()
        {
            var c = this.canvas;
            // Detaches the canvas from grBase before returning it, because a WPF element can have
            // only one parent; the caller can then place it elsewhere.
            this.grBase.Children.Remove(this.canvas);
            return c;
        }

        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
            credit = tbCredit;
            tcard = tbTCard;
            cash = tbCash;
        }
    }
}
