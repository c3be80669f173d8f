/*
 * Describes one group of files that share a folder, whose list is kept in a map file named after
 * SubName. ToSubRootName reverses that naming by stripping the "FileInfo.xml" ending from a map
 * file name in any letter case, keeping the original case of the rest.
 */
using System.IO;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 동일한 폴더에 해당되는 파일 리스트들(FileInfo.xml)을 담는 객체
    /// </summary>
    public class SubRoot
    {
        private const string FileExt = @"FileInfo.xml";

        public string SubName { get; set; }

        public string LocalRoot { get; set; }

        public bool LazeInstall { get; set; }

        public string MapFileName { get { return SubName + FileExt; } }

        public string[] IgnoreFileIfExists { get; set; }
        
        public string[] IgnoreFileExt { get; set; }

        public string[] IgnoreFileNames { get; set; }

        public static string ToSubRootName(string mapFilePath)
        {
            var mapFileName = Path.GetFileName(mapFilePath);
            // Upper-casing only measures the prefix length, e.g. "CoreFileInfo.xml" becomes
            // "CORE", length 4, so the result is "Core".
            return mapFileName.Substring(0, mapFileName.ToUpper().Replace(FileExt.ToUpper(), "").Length);
        }

        public SubRoot(string subName, string localRoot,bool lazeInstall=false)
        {
            SubName = subName;
            LocalRoot = localRoot;
            LazeInstall = lazeInstall;
        }
    }
}
