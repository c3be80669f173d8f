/*
 * Exposes the named elements of a layout with a sign box, header fields and card amounts to
 * ReportBaseWindow, which is constructed with true. Each override either writes the matching
 * elements into its ref parameters or returns one directly. GetCanvas detaches the canvas from
 * grBase before returning it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using EvveVia.Hangul;
using EvveVia.Log4net;

namespace RalvaLia.Report
{
    public partial class ReportWithCertNameCard : ReportBaseWindow
    {
        public ReportWithCertNameCard() : base(true)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// All six ref parameters are overwritten, so the caller gets this layout's grid and five
        /// sign text blocks whatever it passed in.
        /// </summary>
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
        /// grBase gives up the canvas first, since a WPF element may have only one parent.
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
