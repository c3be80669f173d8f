/*
 * Hands a report layout's named elements to ReportBaseWindow through its overrides. Ref parameters
 * receive the issue-date and print-time text blocks, the page number and content grid are returned
 * directly, and the canvas is detached from grBase before it is returned. The sign box and
 * card-amount parameters are left untouched.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using EvveVia.Hangul;
using EvveVia.Log4net;

namespace RalvaLia.Report
{
    public partial class ReportPerFee2 : ReportBaseWindow
    {
        public ReportPerFee2() : base(false)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Nothing is assigned here, so every ref argument keeps the value the caller passed in.
        /// </summary>
        protected override void GetSignBox(ref Grid signBox, ref TextBlock sign1, ref TextBlock sign2, ref TextBlock sign3, ref TextBlock sign4, ref TextBlock sign5)
        {
        }

        protected override void GetBasicInfo(ref TextBlock dept, ref TextBlock officerName, ref TextBlock machineId, ref TextBlock issueDate, ref TextBlock importDate, ref TextBlock printTime)
        {
            issueDate = this.IssueDate;
            printTime = this.PrintDateTime;
        }

        protected override TextBlock GetPageNo()
        {
            return this.PageNo;
        }

        protected override Grid GetContentParent()
        {
            return grContents;
        }

        public override Canvas GetCanvas()
        {
            Canvas result = canvas;
            grBase.Children.Remove(canvas);
            return result;
        }

        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
		}	 
    }
}
