/*
 * Lays out WPF visuals as fixed pages of one size, saves that document to an XPS file, and sends
 * an XPS file to the print queue of a PrintDialog that is never shown. CreateDocument must run
 * before any Addpage call, because pages go into the document it creates. Print reads back the
 * file that CreateXpsReport wrote, so a caller saves first and then prints that same path.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace RalvaLia.Report
{
    class PrintingReport
    {
        System.Windows.Controls.PrintDialog pd = new System.Windows.Controls.PrintDialog();

        /// <summary>
        /// Page size in WPF device-independent units of 1/96 inch; height exceeds width, so pages
        /// are portrait. It sizes each FixedPage and drives its layout in Addpage.
        /// </summary>
        Size pageSize = new Size(792.96, 1122.24);

        FixedDocument document;

        public void CreateDocument()
        {
            document = new FixedDocument();
            document.DocumentPaginator.PageSize = pageSize;
        }

        public void Addpages(params Visual[] visuals)
        {
            foreach (var visual in visuals)
            {
                Addpage(visual);
            }
        }

        public void Addpage(Visual visual)
        {
            FixedPage child = new FixedPage();
            child.Width = pageSize.Width;
            child.Height = pageSize.Height;
            // The cast throws if the visual is not a UIElement. The element must also have no
            // parent yet, because a WPF element can belong to only one parent.
            child.Children.Add((UIElement)visual);
            // Measure and Arrange run here because the page is never shown on screen; without them
            // the children would have no layout when written to XPS.
            child.Measure(pageSize);
            child.Arrange(new Rect(new System.Windows.Point(), pageSize));
            child.UpdateLayout();
            PageContent page = new PageContent();
            ((System.Windows.Markup.IAddChild)page).AddChild(child);
            document.Pages.Add(page);
        }

        /// <param name="docName">인쇄 대기 보기에서 보여줄 이름</param>
        public void Print(string docName, string xpsFilePath)
        {
            var dialog = new PrintTicket
            {
                PageOrientation = PageOrientation.Portrait,
                CopyCount = 1
            };
            var capabilities = pd.PrintQueue.GetPrintCapabilities(dialog);

            // The pages come back from the file, not from the in-memory document, so
            // CreateXpsReport must already have written this path.
            using (var packaging = new XpsDocument(xpsFilePath, System.IO.FileAccess.Read, System.IO.Packaging.CompressionOption.NotCompressed))
            {
                pd.PrintQueue.CurrentJobSettings.Description = docName;
                var writer = System.Printing.PrintQueue.CreateXpsDocumentWriter(pd.PrintQueue);


                var fds = packaging.GetFixedDocumentSequence();  //즉석에서 doc 생성
                // Writes the file's document sequence to the queue with a copy of the portrait,
                // single-copy ticket.
                writer.Write(fds, dialog.Clone());
            }
        }

        /// <returns>한글경로를 절대경로로 바꾸어 반환됨.</returns>
        public string CreateXpsReport(string xpsFilePath)
        {
            // For a bare file name the directory part is empty, so no folder is created and the
            // file resolves against the working directory.
            string path = System.IO.Path.GetDirectoryName(xpsFilePath);
            if (!string.IsNullOrEmpty(path) && !System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            // An existing file is deleted so the package is built fresh rather than opened with
            // its old content.
            if (System.IO.File.Exists(xpsFilePath))
            {
                System.IO.File.Delete(xpsFilePath);
            }
            string fn = System.IO.Path.GetFullPath(xpsFilePath);
            var xdoc = new XpsDocument(fn, System.IO.FileAccess.ReadWrite);
            try
            {
                var xwriter = XpsDocument.CreateXpsDocumentWriter(xdoc);
                // Any failure while writing makes the method return an empty string instead of the
                // full path; the package is closed in every case.
                xwriter.Write(document, pd.PrintTicket);
                return fn;
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
                xdoc.Close();
            }
        }
    }
}
