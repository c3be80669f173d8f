/*
 * First-page report layout without card amounts. It passes true to the base so records start lower
 * and the previous-year amount is drawn, and it hands the base its XAML-defined grid and text
 * blocks. GetCardAmount assigns nothing, so no card amounts are written on this page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalvaLia.Report
{
    /// <summary>
    /// ReportPerFee.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReportPerFee : ReportBaseWindow
    {

        public ReportPerFee() : base(true)
        {
            InitializeComponent();
        }

        protected override void GetSignBox(ref Grid signBox, ref TextBlock sign1, ref TextBlock sign2, ref TextBlock sign3, ref TextBlock sign4, ref TextBlock sign5)
        {
            signBox = grSignBox;
            sign1 = Sign1;
            sign2 = Sign2;
            sign3 = Sign3;
            sign4 = Sign4;
            sign5 = Sign5;
        }

        protected override void GetBasicInfo(ref TextBlock dept, ref TextBlock officerName, ref TextBlock machineId, ref TextBlock issueDate, ref TextBlock importDate, ref TextBlock printTime)
        {
            dept = Dept;
            officerName = OfficerName;
            machineId = MachineId;
            issueDate = IssueDate;
            importDate = ImportDate;
            printTime = PrintDateTime;
        }

        protected override TextBlock GetPageNo()
        {
            return PageNo;
        }

        protected override Grid GetContentParent()
        {
            return grContents;
        }

        /// <summary>
        /// Detaches the canvas from its parent grid before returning it, because a WPF element can
        /// have only one parent and the canvas is then placed on a FixedPage.
        /// </summary>
        public override Canvas GetCanvas()
        {
            var toreturn = canvas;
            grBase.Children.Remove(canvas);
            return toreturn;
        }

        protected override void GetCardAmount(ref TextBlock credit, ref TextBlock tcard, ref TextBlock cash)
        {
        }
    }
}
