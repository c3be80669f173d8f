/*
 * Lists the sub-map files to be fetched as the master map. CreateMapFile builds one entry per
 * given path, using the bare file name as both FilePath and ServerPath, a LocalPath under "Map",
 * and the MD5 of the file's contents. Each call replaces MapFiles.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvveVia.Configurations;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 다운로드받을 파일의 리스트들을 담아 실제 다운로드받을 파일들의 정보들을 xml로 담고있는 클래스
    /// </summary>
    public sealed class MapFilesXml : XmlBaseSettings<MapFilesXml>
    {
        public const string LocalMapPath = "Map";
        public const string MapFileName = "MapFile.xml";

        public FileInfo[] MapFiles { get; set; }

        private FileInfo CreateFileInfo(string mapFilePath)
        {
            var fileInfo = new FileInfo();

            var fileName = Path.GetFileName(mapFilePath);

            fileInfo.FilePath = fileName;
            fileInfo.ServerPath = fileName;
            // Relative to the download root; Downloader combines the same "Map" folder with its
            // download path to get LocalMapDir.
            fileInfo.LocalPath = Path.Combine(LocalMapPath,fileName);
            fileInfo.Hash = Hasher.GetMD5Hash(mapFilePath);

            return fileInfo;

        }

        public void CreateMapFile(IEnumerable<string> mapFilePaths)
        {
            var mapFileInfos = new List<FileInfo>();

            foreach (var mapFilePath in mapFilePaths)
            {
                mapFileInfos.Add(CreateFileInfo(mapFilePath));
            }

            MapFiles = mapFileInfos.ToArray();
        }
    }
}
