/*
 * Exposes a layout's sign box, header text blocks, page number, content grid and canvas to
 * ReportBaseWindow, which is constructed with true. Ref parameters receive the matching named
 * elements, and GetCanvas detaches the canvas from grBase before handing it out.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using EvveVia.Hangul;
using EvveVia.Log4net;

namespace RalvaLia.Report
{
    public partial class ReportWithCertName : ReportBaseWindow
    {
        public ReportWithCertName() : base(true)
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
        /// The canvas leaves grBase before it is returned because WPF allows only one parent per
        /// element.
        /// </summary>
        public override Canvas GetCanvas()
        {
            Canvas result = canvas;
            grBase.Children.Remove(canvas);
            return result;
        }

        /// <summary>
        /// Nothing is assigned, so credit, tcard and cash keep whatever values the caller passed in
        /// by reference.
        /// </summary>
        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
		}	 
    }
}
