using EvveVia.Configurations;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 폴더 하나의 배포 파일 목록 (SubName + FileInfo.xml), 나중에 설치할 파일 목록
    /// </summary>
    public class FileInfoList : XmlBaseSettings<FileInfoList>
    {
        public FileInfo[] Files { get; set; }
    }
}
