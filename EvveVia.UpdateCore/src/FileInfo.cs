namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 배포 파일 1건의 정보 (FileInfo.xml)
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// 압축 파일 안의 파일 이름 (원래 확장자)
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 서버(및 DownloadZip 폴더)에서의 상대 경로
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// 파일이 최종적으로 놓일 경로
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 압축 전 파일의 MD5
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// 설치 프로그램이 나중에 설치할 파일
        /// </summary>
        public bool IsLazeInstall { get; set; }

        /// <summary>
        /// 로컬에 이미 있으면 받지 않음
        /// </summary>
        public bool IgnoreIfExists { get; set; }
    }
}
