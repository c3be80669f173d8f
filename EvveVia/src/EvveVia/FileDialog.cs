using System.Windows.Forms;

namespace EvveVia
{
    public static class FileDialog
    {
        /// <summary>
        /// 파일선택창을 띄우고 단일 파일을 선택한다
        /// </summary>
        /// <param name="defaultExt">기본확장명</param>
        /// <param name="filter">필터스트링. About Filter (Specifying the filename:extension pairs to be displayed)를 참조하십시오. filter는 전체 Filter로 만들어져 있어야 한다</param>
        /// <returns></returns>
        static string singleFileOpen(string defaultExt, string filter)
        {
            // Must run on an STA thread, as Windows Forms common dialogs require. The dialog
            // result is not checked, so a cancel leaves FileName empty and gives "".
            var fd = new OpenFileDialog();
            fd.DefaultExt = defaultExt;
            fd.Filter = filter;
            fd.ShowDialog();

            fd.SupportMultiDottedExtensions = false;

            if (!string.IsNullOrEmpty(fd.FileName))
                return fd.FileName;

            return "";
        }


        /// <summary>
        /// Always includes the "All files" entry.
        /// </summary>
        public static string SingleFileOpen(params string[] extension)
        {
            return SingleFileOpen(true, extension);
        }

        /// <summary>
        /// 파일선택창을 띄우고 단일 파일을 선택한다. 선택할 때 확장명을 설정할 선택할 파일을 필터링하도록 할 수 있다.
        /// 최초에 명시한 확장자는 기본확장명을 설정한다
        /// </summary>
        /// <param name="showAllFile">단일 파일을 선택할 때 모든 파일을 리스트에 띄울지 선택한다</param>
        /// <param name="extension">".k"나 "k"나 모두 지정가능하다</param>
        /// <returns></returns>
        public static string SingleFileOpen(bool showAllFile = false, params string[] extension)
        {
            string filter = "";
            string defaultExt = "";
            // The first extension becomes the default extension. Each extension adds a filter pair
            // built from "*.ext" (a leading dot is dropped), and the "All files" pair goes last.
            // No extensions with showAllFile false give an empty filter.
            foreach (var item in extension)
            {
                if (!string.IsNullOrEmpty(filter))
                    filter += "\n|";
                else
                    defaultExt = item;

                filter += string.Format("*.{0}|*.{0};", item.TrimStart('.'));
            }
            if (showAllFile)
                filter += (string.IsNullOrEmpty(filter) ? "" : "\n|") + "All files(*.*)|*.*;";

            return singleFileOpen(defaultExt, filter);
        }
    }
}
