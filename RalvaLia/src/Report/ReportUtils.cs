/*
 * Builds the report pages for one issue record and outputs them as an XPS file, a print job, or
 * both. GetReport creates one window per page, each continuing from the record index the previous
 * page returned. Print then moves each page's canvas into a PrintingReport document, closes the
 * window, saves the XPS file and prints from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaLia.Report
{
    public static class ReportUtils
    {
        /// <summary>
        /// Builds all pages and always saves them as XPS, then prints from that file when the mode
        /// asks for printing. In OnlyPrint mode a temp file under ReportPath is used in place of
        /// xpsPath, and it is deleted afterwards.
        /// </summary>
        internal static void Print(Model.Setting setting, Model.IssueRecord record, bool onlyPerFee, ReportModes reportMode, string xpsPath)
        {
            DateTime printTime = DateTime.Now;
            string filePath;
            // Saving modes use xpsPath, or, when it is blank, a name built from the issue date and
            // CreateDateTime under a per-year folder of ReportPath; CreateDateTime must have a
            // value.
            if (reportMode == ReportModes.PrintAndCreateXpsFile ||
                reportMode == ReportModes.OnlyCreateXpsFile)
            {
                if (string.IsNullOrWhiteSpace(xpsPath))
                {
                    var path = System.IO.Path.Combine(Model.FilePathDefines.ReportPath, record.IssueDate.ToString("yyyy"));
                    string fileName = string.Format("발행 {0} (마감 {1}).xps", record.IssueDate.ToString("yyyy년MM월dd일(ddd)"), record.CreateDateTime.Value.ToString("yyyy년MM월dd일(ddd) HH시mm분ss초"));
                    filePath = System.IO.Path.Combine(path, fileName);
                }
                else
                {
                    filePath = xpsPath;
                }
            }
            else //xps file로 생성하나 인쇄후 삭제.
            {
                // The temporary name carries the current time to the second and has no extension.
                filePath = System.IO.Path.Combine(Model.FilePathDefines.ReportPath, string.Format("Temp{0}", DateTime.Now.ToString("yyyyMMddHHmmss")));
            }
            var fixedDoc = GetReport(setting, record, onlyPerFee, printTime);
            PrintingReport p = new PrintingReport();
            p.CreateDocument();
            foreach (var doc in fixedDoc)
            {
                // The canvas is taken out of each window before that window is closed.
                p.Addpage(doc.GetCanvas());
                doc.Close();
            }

            // The file is written in every mode, because Print reads the pages back from it.
            p.CreateXpsReport(filePath);
            if (reportMode == ReportModes.PrintAndCreateXpsFile ||
                reportMode == ReportModes.OnlyPrint)
            {
                p.Print("AT-50 수입증지 발행 대장", filePath);
            }

            if (reportMode == ReportModes.OnlyPrint)
            {
                // A failed delete of the temporary file is ignored.
                try { System.IO.File.Delete(filePath); }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps adding pages until SetData reports -1, then numbers them, since the total page
        /// count is known only at the end. The first page uses the layouts with the header and
        /// previous-year amount, and later pages use the variants ending in 2.
        /// </summary>
        internal static IEnumerable<ReportBaseWindow> GetReport(Model.Setting setting, Model.IssueRecord record, bool onlyPerFee, DateTime printTime)
        {
            int recordIndex = 0;
            var toreturn = new List<ReportBaseWindow>();
            while (recordIndex != -1)
            {
                ReportBaseWindow p;

                if (toreturn.Count == 0)
                {
                    if (!setting.UsingCardAmount)
                    {
                        if (onlyPerFee)
                        {
                            p = new ReportPerFee();
                        }
                        else
                        {
                            p = new ReportWithCertName();
                        }
                        p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex);
                    }
                    else//카드실적 표기
                    {
                        // A card layout is tried first. If it cannot also fit the totals, it is
                        // closed, and the same records are redrawn from the saved index on the
                        // plain layout with the totals suppressed.
                        int oldRecordIndex = recordIndex;
                        if (onlyPerFee)
                        {
                            p = new ReportPerFeeWithCard();
                        }
                        else
                        {
                            p = new ReportWithCertNameCard();
                        }
                        p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex);
                        if (recordIndex != -1) //마지막 페이지 이전에 총실적 나타낼 줄이 없을 경우.
                        {
                            p.Close();
                            recordIndex = oldRecordIndex;
                            if (onlyPerFee)
                            {
                                p = new ReportPerFee();
                            }
                            else
                            {
                                p = new ReportWithCertName();
                            }
                            p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex, false);
                            // If the plain page fit everything with room for totals, the index
                            // moves to the record count so one more card page follows. That page
                            // has no records and carries the totals and card amounts.
                            if (recordIndex == -1) recordIndex = record.Record.Count();
                        }
                    }
                }
                else if (!setting.UsingCardAmount)
                {
                    if (onlyPerFee)
                    {
                        p = new ReportPerFee2();
                    }
                    else
                    {
                        p = new ReportWithCertName2();
                    }
                    p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex);
                }
                else//카드실적 표기
                {
                    // Same fallback as on the first page, using the later-page layouts.
                    int oldRecordIndex = recordIndex;
                    if (onlyPerFee)
                    {
                        p = new ReportPerFeeWithCard2();
                    }
                    else
                    {
                        p = new ReportWithCertNameCard2();
                    }
                    p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex);
                    if (recordIndex != -1)
                    {
                        p.Close();
                        recordIndex = oldRecordIndex;
                        if (onlyPerFee)
                        {
                            p = new ReportPerFee2();
                        }
                        else
                        {
                            p = new ReportWithCertName2();
                        }
                        p.SetData(record, printTime, setting, recordIndex, onlyPerFee, out recordIndex, false);
                        if (recordIndex == -1) recordIndex = record.Record.Count();
                    }
                }
                toreturn.Add(p);
            }
            int maxPageNo = toreturn.Count;
            for (int i = 0; i < maxPageNo; i++)
            {
                // Page numbers start at 1, and every page shows the same total.
                toreturn[i].SetPageNo(i + 1, maxPageNo);
            }
            return toreturn;
        }
    }
}
