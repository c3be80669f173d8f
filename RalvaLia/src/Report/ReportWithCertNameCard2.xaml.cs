/*
 * Same report wiring as ReportWithCertName2, with the same empty sign box override. It also hands
 * over the credit, tcard and cash text blocks through GetCardAmount.
 */
using System.Windows.Controls;

namespace RalvaLia.Report
{
    /// <summary>
    /// 실거래 내역(서명족 추가)
    /// </summary>
    public partial class ReportWithCertNameCard2 : ReportBaseWindow
    {
        public ReportWithCertNameCard2() : base(false)
        {
            this.InitializeComponent();
        }

        protected override void GetSignBox(ref System.Windows.Controls.Grid signBox, ref System.Windows.Controls.TextBlock sign1, ref System.Windows.Controls.TextBlock sign2, ref System.Windows.Controls.TextBlock sign3, ref System.Windows.Controls.TextBlock sign4, ref System.Windows.Controls.TextBlock sign5)
        { }

        protected override void GetBasicInfo(ref System.Windows.Controls.TextBlock dept, ref System.Windows.Controls.TextBlock officerName, ref System.Windows.Controls.TextBlock machineId, ref System.Windows.Controls.TextBlock issueDate, ref System.Windows.Controls.TextBlock importDate, ref TextBlock printTime)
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
            // Removing the canvas from grBase lets the caller place it under a new parent, since
            // WPF allows only one.
            this.grBase.Children.Remove(this.canvas);
            return c;
        }

        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
            // These three assignments are the difference from the layout without card totals,
            // whose override leaves the arguments as passed.
            credit = tbCredit;
            tcard = tbTCard;
            cash = tbCash;
        }
    }
}
