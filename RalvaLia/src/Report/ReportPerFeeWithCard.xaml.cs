/*
 * Hands the named elements of a layout with a sign box, basic-info fields and card amounts to
 * ReportBaseWindow, passing true to its constructor. Each Get override either writes the matching
 * named elements into its ref parameters or returns one directly. GetCanvas also detaches the
 * canvas from grBase, so the caller receives it without a parent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using EvveVia.Hangul;
using EvveVia.Log4net;

namespace RalvaLia.Report
{
    public partial class ReportPerFeeWithCard : ReportBaseWindow
    {
        public ReportPerFeeWithCard() : base(true)
        {
            this.InitializeComponent();
        }

        protected override void GetSignBox(ref Grid signBox, ref TextBlock sign1, ref TextBlock sign2, ref TextBlock sign3, ref TextBlock sign4, ref TextBlock sign5)
        {
            signBox = grSignBox;
            sign1 = this.Sign1;
            sign2 = this.Sign2;
            sign3 = this.Sign3;
            sign4 = this.Sign4;
            sign5 = this.Sign5;

        }

        protected override void GetBasicInfo(ref TextBlock dept, ref TextBlock officerName, ref TextBlock machineId, ref TextBlock issueDate, ref TextBlock importDate, ref TextBlock printTime)
        {
            dept = this.Dept;
            officerName = this.OfficerName;
            machineId = this.MachineId;
            issueDate = this.IssueDate;
            importDate = this.ImportDate;
            printTime = PrintDateTime;
        }

        protected override TextBlock GetPageNo()
        {
            return this.PageNo;
        }

        protected override Grid GetContentParent()
        {
            return grContents;
        }

        /// <summary>
        /// The canvas is removed from grBase first because WPF lets an element have only one
        /// parent, so the caller can then add it elsewhere.
        /// </summary>
        public override Canvas GetCanvas()
        {
            Canvas result = canvas;
            grBase.Children.Remove(canvas);
            return result;
        }

        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
            credit = tbCredit;
            tcard = tbTCard;
            cash = tbCash;
        }
    }
}
