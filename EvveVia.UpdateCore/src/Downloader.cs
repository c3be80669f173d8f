/*
 * Runs a file update in stages: it fetches a master map and any changed sub-maps, compares the
 * files they list with local copies by MD5, then downloads, extracts and validates the changed
 * ones. Each changed file is moved into place only after the target it replaces has been renamed
 * to a "_" backup, and those backups are restored if a move fails. Files flagged IsLazeInstall are
 * parked in LazeInstallDir on the first pass and moved to their local path later by
 * CopyLazeInstallFiles or InstallAndCopyLazeInstallFiles. ZipDir, ExtractDir and LazeInstallDir
 * are working folders shared by all these steps. Progress is reported through three events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using EvveVia.Log4net;
using System.Linq;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 파일의 다운로드/압축해제/파일복사 기능을 제공
    /// </summary>
    public class Downloader
    {
        #region Field

        /// <summary>
        /// Set only by the two-argument constructor; after the one-argument constructor it stays
        /// null, so only the laze-install methods and InstallMsiFile are usable.
        /// </summary>
        private WebDownloader client;

        /// <summary>
        /// Holds the master map file and the sub-map files it lists.
        /// </summary>
        public readonly string LocalMapDir;

        /// <summary>
        /// Receives downloaded archives at paths that mirror each file's ServerPath.
        /// </summary>
        public readonly string ZipDir;

        /// <summary>
        /// Receives archive contents, one folder per ServerPath directory, before they are moved
        /// into place.
        /// </summary>
        public readonly string ExtractDir;

        /// <summary>
        /// Holds files flagged IsLazeInstall between the first pass and their later copy or
        /// install; RemoveTempFolders keeps it unless asked to delete it.
        /// </summary>
        public readonly string LazeInstallDir;

        #endregion

        #region static

        /// <summary>
        /// 폴더를 생성, (디렉토리 생성시 appPath나 필터링이 필요할때 사용)
        /// </summary>
        /// <param name="dir"></param>
        public static void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
            //CreateDirectory 이벤트쌓이는 문제가 있음. 그래서 연속될때 수행이 안되는 문제였음.
            //그래서 CreateDirectory 후에 액션을 취하기전에 해당 디렉토리가 생성되었다고 인식될때까지 스레드 슬립 시킴
            while (!Directory.Exists(dir))
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 해당되는 폴더의 모든 파일과 폴더를 지운 후 삭제해준다. (디렉토리 생성시 appPath나 필터링이 필요할때 사용)
        /// </summary>
        /// <param name="targetDir"></param>
        public static void DeleteDirectory(string targetDir)
        {
            try
            {
                // Clears read-only and similar attributes first so the deletes below are not
                // refused.
                File.SetAttributes(targetDir, FileAttributes.Normal);

                string[] files = Directory.GetFiles(targetDir);
                string[] dirs = Directory.GetDirectories(targetDir);

                foreach (string file in files)
                {
                    DeleteFile(file);
                }

                // Files go first, then each subfolder is emptied recursively, so the non-recursive
                // Delete below only meets an empty folder.
                foreach (string dir in dirs)
                {
                    DeleteDirectory(dir);
                }
                Thread.Sleep(10);
                Directory.Delete(targetDir, false);
            }
            catch (Exception ex)
            {
                // Failures are only logged; a caller cannot tell whether the folder is really
                // gone.
                LoggerForInheritance<Logger>.Log(ex, true);
            }
        }

        /// <summary>
        /// 해당 파일을 삭제해준다. (디렉토리 생성시 appPath나 필터링이 필요할때 사용)
        /// </summary>
        /// <param name="file"></param>
        public static void DeleteFile(string file)
        {
            try
            {
                // A read-only file would make File.Delete fail, so its attributes are reset first;
                // errors are logged and not rethrown.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            catch (Exception ex)
            {
                LoggerForInheritance<Logger>.Log(ex, true);
            }
        }

        #endregion

        /// <summary>
        /// 다운로드 경로만 설정하여 설치 파일 실행시 사용
        /// </summary>
        /// <param name="downloadPath"></param>
        public Downloader(string downloadPath)
        {
            // Only LazeInstallDir is set here; LocalMapDir, ZipDir, ExtractDir and client stay
            // null.
            LazeInstallDir = Path.Combine(downloadPath, "LazeInstall");
        }

        public Downloader(ServerInfo server, string downloadPath)
        {
            client = new WebDownloader(server, downloadPath);

            LocalMapDir = Path.Combine(downloadPath, MapFilesXml.LocalMapPath);
            ZipDir = Path.Combine(downloadPath, "DownloadZip");
            ExtractDir = Path.Combine(downloadPath, "Extracted");
            LazeInstallDir = Path.Combine(downloadPath, "LazeInstall");

            // Clears archives and extracted files left over from an earlier run, but keeps
            // LazeInstallDir, whose files are still waiting for the later install step.
            RemoveTempFolders(false);
        }

        /// <summary>
        /// 다운로드/압축해제에 사용된 임시 폴더들을 모두 지운다.
        /// </summary>
        /// <param name="includeLazeInstall"></param>
        public void RemoveTempFolders(bool includeLazeInstall = false)
        {
            // Each folder has its own try block, so a failure on one folder does not stop the
            // others from being removed.
            try
            {
                if (Directory.Exists(ZipDir))
                {
                    DeleteDirectory(ZipDir);
                }
            }
            catch (Exception ex)
            {
                LoggerForInheritance<Logger>.Log(ex, true);
            }
            try
            {
                if (Directory.Exists(ExtractDir))
                {
                    DeleteDirectory(ExtractDir);
                }
            }
            catch (Exception ex)
            {
                LoggerForInheritance<Logger>.Log(ex, true);
            }
            try
            {
                if (includeLazeInstall && Directory.Exists(LazeInstallDir))
                {
                    DeleteDirectory(LazeInstallDir);
                }
            }
            catch (Exception ex)
            {
                LoggerForInheritance<Logger>.Log(ex, true);
            }

        }

        /// <summary>
        /// 다운받을 파일 목록을 다운로드하고 FileInfo로 반환하는 메소드
        /// </summary>
        /// <returns>서브 루트 이름별 맵 파일 정보</returns>
        public Dictionary<string,FileInfo> DownloadMap()
        {
            RaiseStatusChangedEvent(DownloadStatus.MapDownload);
            CreateDirectory(LocalMapDir);
            string mapPath = Path.Combine(LocalMapDir, MapFilesXml.MapFileName);
            // The master map is downloaded on every call with no hash check; only sub-maps are
            // skipped when their local copy still matches.
            Download(MapFilesXml.MapFileName, mapPath);
            var mapFilesXml = MapFilesXml.Load(mapPath, false);

            var result = new Dictionary<string, FileInfo>();

            foreach (var subMap in mapFilesXml.MapFiles)
            {
                LoggerForInheritance<Logger>.Log("CompareAndDownloadSubMap(" + subMap.FilePath + ")");
                // Throws InvalidDataException if the map entry points outside LocalMapDir, for
                // example a FilePath of "..\x.xml".
                var subMapPath = CombineWithin(LocalMapDir, subMap.FilePath);
                bool doDownload = true;
                if (File.Exists(subMapPath))
                {
                    // A sub-map whose local MD5 equals the listed hash is reused; a stale one is
                    // deleted first so the download writes a fresh file.
                    var md5 = Hasher.GetMD5Hash(subMapPath);
                    if (string.Equals(subMap.Hash, md5))
                    {
                        doDownload = false;
                    }
                    else
                    {
                        DeleteFile(subMapPath);
                        doDownload = true;
                    }
                }
                if (doDownload)
                {
                    LoggerForInheritance<Logger>.Log("DownloadFile(" + subMap.FilePath + ")");
                    Download(subMap.ServerPath, subMapPath);
                }

                // The key is the file name without its "FileInfo.xml" ending, e.g.
                // "CoreFileInfo.xml" gives "Core"; two entries with the same name make
                // Dictionary.Add throw.
                result.Add(SubRoot.ToSubRootName(subMapPath), subMap);
            }

            return result;
        }

        /// <summary>
        /// subMap을 확인해 파일을 다운로드 하고 압축을 해제하는 작업을 수행
        /// </summary>
        /// <param name="subMap"></param>
        public void DownloadAndExtractFiles(FileInfo subMap)
        {
            IEnumerable<FileInfo> lazeInstallFiles;
            DownloadAndExtractFiles(subMap, out lazeInstallFiles);
        }

        /// <summary>
        /// Steps run in a fixed order: compare, download, extract, validate, back up, move into
        /// place, then clean up. Validation happens before any local file is touched, so a failed
        /// check leaves existing files unchanged.
        /// </summary>
        public void DownloadAndExtractFiles(FileInfo subMap, out IEnumerable<FileInfo> lazeInstallFiles)
        {
            var subMapPath = CombineWithin(LocalMapDir, subMap.FilePath);

            // Only files that are missing locally or whose hash differs are returned, as an array
            // that the later steps enumerate several times.
            IEnumerable<FileInfo> files = CompareFile(subMapPath);

            DownloadFiles(files);
            ExtractFiles(files);

            if (!ValidateDownloadFiles(files))
            {
                throw new Exception("다운받은 파일 검증 실패");
            }

            // This is a lazy filter over the array; it is evaluated when the caller enumerates it,
            // after this method has moved those files into LazeInstallDir.
            lazeInstallFiles = files.Where(item => item.IsLazeInstall);

            // Backups must exist before CopyFiles runs, because CopyFiles refuses to overwrite a
            // file still present at its target.
            IEnumerable<string> backupFiles = CreateBackupFile(files);

            if (!CopyFiles(files))
            {
                // Puts the renamed originals back before reporting the failure, so local files
                // return to their earlier state.
                RestoreFile(backupFiles);

                throw new Exception("파일 복사 실패");
            }

            DeleteBackupFile(backupFiles);
            // Clears ZipDir and ExtractDir only after a full success; on an exception they stay
            // until the next constructor call removes them.
            RemoveTempFolders();
        }

        public void CopyLazeInstallFiles(IEnumerable<FileInfo> files)
        {
            try
            {
                // With the flag set, backups and targets are each file's LocalPath and the source
                // is its copy in LazeInstallDir.
                IEnumerable<string> backupFiles = CreateBackupFile(files, true);

                if (!CopyFiles(files, true))
                {
                    RestoreFile(backupFiles);

                    throw new Exception("파일 복사 실패");
                }

                DeleteBackupFile(backupFiles);
            }
            finally
            {
                // Runs even after a failure, removing one staging folder per distinct ServerPath
                // directory so parked files are not reused.
                var dirs = files.Select(file => CombineWithin(this.LazeInstallDir,Path.GetDirectoryName(file.ServerPath))).Distinct();

                foreach (string dir in dirs)
                {
                    try
                    {
                        DeleteDirectory(dir);
                    }
                    catch (Exception ex)
                    {
                        LoggerForInheritance<Logger>.Log(ex, true);
                    }
                }
            }
        }

        public void InstallAndCopyLazeInstallFiles(IEnumerable<FileInfo> files)
        {
            try
            {
                foreach (FileInfo file in files)
                {
                    // Only .msi entries are handled; other files in the list are neither installed
                    // nor copied, but their staging folders are still removed in the finally
                    // block.
                    if (string.Equals(".msi", Path.GetExtension(file.FilePath), StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            var filePath = CombineWithin(LazeInstallDir, Path.GetDirectoryName(file.ServerPath), file.FilePath);
                            InstallMsiFile(filePath);
                        }
                        catch (Exception ex)
                        {
                            LoggerForInheritance<Logger>.Log(ex, true);

                            // A failed install is logged and that package is skipped without being
                            // copied, while the rest of the list continues.
                            continue;
                        }

                        IEnumerable<string> backupFiles = CreateBackupFile(new[] { file }, true);

                        if (!CopyFiles(new[] { file }, true))
                        {
                            RestoreFile(backupFiles);

                            // Throwing here stops the loop, so later packages are neither
                            // installed nor copied; the finally block still deletes every staging
                            // folder.
                            throw new Exception("파일 복사 실패");
                        }

                        DeleteBackupFile(backupFiles);
                    }

                }
            }
            finally
            {
                var dirs = files.Select(file => CombineWithin(this.LazeInstallDir, Path.GetDirectoryName(file.ServerPath))).Distinct();

                foreach (string dir in dirs)
                {
                    try
                    {
                        DeleteDirectory(dir);
                    }
                    catch (Exception ex)
                    {
                        LoggerForInheritance<Logger>.Log(ex, true);
                    }
                }
            }
        }

        /// <summary>
        /// 서버와 비교당시 파일 리스트들을 반환
        /// </summary>
        /// <param name="mapFilepath"></param>
        private IEnumerable<FileInfo> CompareFile(string mapFilepath)
        {
            RaiseStatusChangedEvent(DownloadStatus.Compare);
            
            FileInfoList myFiles = FileInfoList.Load(mapFilepath, false);

            return CompareFiles(myFiles.Files);
        }

        /// <summary>
        /// 파일들을 다운로드 한다.
        /// </summary>
        private void DownloadFiles(IEnumerable<FileInfo> files)
        {
            RaiseStatusChangedEvent(DownloadStatus.Donwload);

            int progress = 0;
            int total = files.Count();

            // An event with 0 is sent first so listeners can show the total before the first
            // download starts.
            RaiseProgressCountChangedEvent(progress, total);
            foreach (FileInfo file in files)
            {
                RaiseProgressCountChangedEvent(++progress, total);

                // The archive keeps the server's layout, e.g. ServerPath "bin/app.zip" is saved as
                // ZipDir\bin\app.zip.
                string archivePath = CombineWithin(ZipDir, file.ServerPath);

                LoggerForInheritance<Logger>.Log(string.Format("Downloading - {0} -> {1}", file.FilePath, archivePath));

                CreateDirectory(Path.GetDirectoryName(archivePath));

                Download(file.ServerPath, archivePath);
            }
        }

        /// <summary>
        /// 다운로드된 파일들의 압축을 해제한다.
        /// </summary>
        /// <param name="files"></param>
        private void ExtractFiles(IEnumerable<FileInfo> files)
        {
            RaiseStatusChangedEvent(DownloadStatus.Extract);
            
            //압축 해제
            int progress = 0;
            int total = files.Count();
            RaiseProgressChangedEvent(progress, total);
            foreach (FileInfo file in files)
            {
                RaiseProgressChangedEvent(++progress, total);

                string archivePath = CombineWithin(ZipDir, file.ServerPath);

                LoggerForInheritance<Logger>.Log(string.Format("Extracting - {0}", archivePath));

                // Contents go into the ExtractDir folder matching the server directory, which is
                // where ValidateDownloadFiles and CopyFiles look for
                // ExtractDir\directory\FilePath.
                Compressor.ExtractFile(archivePath, CombineWithin(ExtractDir, Path.GetDirectoryName(file.ServerPath)));
            }
        }


        /// <summary>
        /// 다운로드 받은 파일을 검증한다.
        /// </summary>
        /// <param name="files"></param>
        private bool ValidateDownloadFiles(IEnumerable<FileInfo> files)
        {
            RaiseStatusChangedEvent(DownloadStatus.Validate);

            // The loop does not stop at the first bad file, so every missing or mismatched file
            // gets logged before false is returned.
            bool isSuccess = true;

            //압축 풀어진 파일들 확인
            foreach (FileInfo file in files)
            {
                string extractedPath = CombineWithin(ExtractDir, Path.GetDirectoryName(file.ServerPath), file.FilePath);

                LoggerForInheritance<Logger>.Log(string.Format("Validating - {0}", extractedPath));

                if (!File.Exists(extractedPath))
                {
                    LoggerForInheritance<Logger>.Log(string.Format("File not found - {0}", extractedPath));

                    isSuccess = false;
                }
                else if (!file.Hash.Equals(Hasher.GetMD5Hash(extractedPath)))
                {
                    LoggerForInheritance<Logger>.Log(string.Format("MD5 hash different - {0}", extractedPath));

                    isSuccess = false;
                }
            }

            return isSuccess;

        }

        /// <summary>
        /// 파일 복사시 실패를 대비한 백업 파일을 생성함
        /// </summary>
        /// <param name="files"></param>
        /// <param name="doLazeInstall"></param>
        private IEnumerable<string> CreateBackupFile(IEnumerable<FileInfo> files, bool doLazeInstall = false)
        {
            RaiseStatusChangedEvent(DownloadStatus.Backup);


            //파일 복사 실패시 이전 파일에 대한 원상 복귀가 되도록 로직 구성
            List<string> backedUpFiles = new List<string>();

            bool success = true;
            Exception err = null;

            foreach (FileInfo file in files)
            {
                try
                {
                    string oldFile;
                    // On the first pass a laze-install file's "old" location is its slot in
                    // LazeInstallDir; otherwise, and in the laze-install pass, it is the
                    // LocalPath.
                    if (!doLazeInstall)
                    {
                        oldFile = file.IsLazeInstall ? CombineWithin(LazeInstallDir, Path.GetDirectoryName(file.ServerPath), file.FilePath) : file.LocalPath;
                    }
                    else
                    {
                        oldFile = file.LocalPath;
                    }

                    LoggerForInheritance<Logger>.Log(string.Format("Backup - {0}", oldFile));

                    if (File.Exists(oldFile))
                    {
                        // The backup name only adds "_", e.g. "app.dll" becomes "app.dll_";
                        // RestoreFile reverses this by dropping the last character.
                        string bakFile = oldFile + "_";
                        File.Move(oldFile, bakFile);

                        backedUpFiles.Add(bakFile);
                    }


                }
                catch (Exception ex)
                {
                    err = ex;

                    LoggerForInheritance<Logger>.Log(ex, true);

                    success = false;

                    // Stops at the first failure; files already renamed are then put back before
                    // the exception is rethrown.
                    break;
                }
            }

            if (!success)
            {
                RestoreFile(backedUpFiles);

                if (err == null)
                {
                    err = new Exception("파일 백업 중 오류 발생");
                }
                throw err;
            }
            return backedUpFiles;
        }

        /// <summary>
        /// 압축 해재된 파일을 복사
        /// </summary>
        /// <param name="files"></param>
        /// <param name="doLazeInstall"></param>
        private bool CopyFiles(IEnumerable<FileInfo> files, bool doLazeInstall = false)
        {
            RaiseStatusChangedEvent(DownloadStatus.Copy);

            bool success = true;

            //파일 복사
            int completed = 0;
            int total = files.Count();
            RaiseProgressChangedEvent(0, total);

            foreach (FileInfo file in files)
            {
                RaiseProgressChangedEvent(++completed, total);

                try
                {
                    string newFile;
                    string oldFile;
                    if (!doLazeInstall)
                    {
                        newFile = CombineWithin(ExtractDir, Path.GetDirectoryName(file.ServerPath), file.FilePath);
                        oldFile = file.IsLazeInstall ? CombineWithin(LazeInstallDir, Path.GetDirectoryName(file.ServerPath), file.FilePath) : file.LocalPath;
                    }
                    else
                    {
                        newFile = CombineWithin(LazeInstallDir, Path.GetDirectoryName(file.ServerPath), file.FilePath);
                        oldFile = file.LocalPath;
                    }

                    LoggerForInheritance<Logger>.Log(string.Format("Copy file - {0} -> {1}", newFile, file.LocalPath));

                    // Because CreateBackupFile has already renamed existing targets, a file still
                    // found here means the target is occupied; the copy stops and returns false so
                    // the caller can restore.
                    if (File.Exists(oldFile))
                    {
                        //기존 파일이 있으면 복사 실패
                        success = false;
                        break;
                    }

                    CreateDirectory(Path.GetDirectoryName(oldFile));

                    // The file is moved rather than copied, so its extracted or staged copy
                    // disappears from the working folder.
                    File.Move(newFile, oldFile);
                }
                catch (Exception ex)
                {
                    LoggerForInheritance<Logger>.Log(ex, true);

                    success = false;

                    break;
                }
            }
            // Files moved before a failure stay where they are; the caller's RestoreFile deletes
            // them when it puts the backups back.
            return success;
        }

        /// <summary>
        /// 파일 복사가 성공하면 백업파일(…_)을 삭제해준다.
        /// </summary>
        /// <param name="backupFiles"></param>
        private void DeleteBackupFile(IEnumerable<string> backupFiles)
        {
            RaiseStatusChangedEvent(DownloadStatus.DeleteTemp);

            //백업 파일의 정상 삭제
            foreach (string file in backupFiles)
            {
                if (File.Exists(file))
                {
                    DeleteFile(file);
                }
            }
        }

        /// <summary>
        /// 파일 복사가 실패했을 경우 백업 파일의 이름을 원래대로 돌려준다.
        /// </summary>
        /// <param name="backupFiles"></param>
        private void RestoreFile(IEnumerable<string> backupFiles)
        {
            foreach (string backupFile in backupFiles)
            {
                // Drops the trailing "_" added during backup, e.g. "app.dll_" becomes "app.dll".
                string originalFile = backupFile.Remove(backupFile.Length - 1);

                // A newly moved file may sit at the original name, and File.Move fails if the
                // destination exists, so it is removed first.
                if (File.Exists(originalFile))
                {
                    DeleteFile(originalFile);
                }

                // 하나가 복원되지 않아도 나머지 백업은 복원한다
                try
                {
                    File.Move(backupFile, originalFile);
                }
                catch (Exception ex)
                {
                    LoggerForInheritance<Logger>.Log(ex, true);
                }
            }
        }
                
        #region DownloadProgressChanged Event

        public event EventHandler<ProgressChangedEventArgs> ProgressPercentChanged; // 이벤트  
        public event EventHandler<ProgressCountChangedEventArgs> OnProgressCountChanged;
        public event EventHandler<DownloadStatusChangedEventArgs> OnDownloadStatusChanged;

        /// <summary>
        /// 다운로드 이벤트를 처리하는 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadProgressChangedEventHandler(object sender, ProgressChangedEventArgs e)
        {
            // Passes the WebDownloader's per-file progress on, with this Downloader as sender.
            if (ProgressPercentChanged != null)
            {
                ProgressPercentChanged(this, e);
            }
        }

        /// <summary>
        /// 진행도 이벤트를 수행시키는 핸들러
        /// </summary>
        private void RaiseProgressChangedEvent(int progress, int total)
        {
            if (ProgressPercentChanged != null)
            {
                // Integer percent, clamped to 0..100, e.g. 3 of 8 gives 300 / 8 = 37; a total of
                // zero reports 0 instead of dividing by zero.
                var per = total == 0 ? 0 : progress * 100 / total;

                per = per > 100 ? 100 : per;
                per = per < 0 ? 0 : per;

                var e = new ProgressChangedEventArgs(per, null);

                ProgressPercentChanged(this, e);
            }
        }

        private void RaiseProgressCountChangedEvent(int progress, int total)
        {
            if (OnProgressCountChanged != null)
            {
                var args = new ProgressCountChangedEventArgs(progress, total);

                OnProgressCountChanged(this, args);
            }
        }

        /// <summary>
        /// 다운로드 상태가 변경시 발생하는 이벤트를 수행시킴
        /// </summary>
        /// <param name="status"></param>
        private void RaiseStatusChangedEvent(DownloadStatus status)
        {
            // Reading the event into a local first means a handler removed between the check and
            // the call cannot leave a null to invoke.
            var handler = OnDownloadStatusChanged;

            if (handler != null)
            {
                handler(this, new DownloadStatusChangedEventArgs(status));
            }
        }

        /// <summary>
        /// 서버에서 파일을 다운로드 한다.
        /// </summary>
        /// <param name="serverPath"></param>
        /// <param name="localPath"></param>
        private void Download(string serverPath, string localPath)
        {
            // A false result from WebDownloader becomes an exception naming the server path, so
            // every caller stops at the first failed download.
            if (!client.DownLoad(serverPath, localPath, DownloadProgressChangedEventHandler))
            {
                throw new Exception(serverPath + " 다운로드 실패");
            }
        }

        /// <summary>
        /// 기준 폴더와 하위 경로를 결합하고, 결과가 기준 폴더 안에 있는지 확인한다.
        /// </summary>
        private static string CombineWithin(string baseDir, params string[] parts)
        {
            string path = Path.Combine(new[] { baseDir }.Concat(parts).ToArray());
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(path);

            if (!string.Equals(fullPath, fullBase, StringComparison.OrdinalIgnoreCase) &&
                !fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(path + " 경로가 " + baseDir + " 폴더를 벗어납니다.");
            }

            return path;
        }
        #endregion

        #region CompareFiles

        /// <summary>
        /// 로컬 파일과 비교하여 다운로드가 필요한 파일 목록을 반환
        /// </summary>
        /// <param name="files"></param>
        private FileInfo[] CompareFiles(IEnumerable<FileInfo> files)
        {
            int progress = 0;
            int total = files.Count();
            RaiseProgressChangedEvent(progress, total);

            var result = new List<FileInfo>();

            foreach (FileInfo file in files)
            {
                RaiseProgressChangedEvent(++progress, total);

                // Files missing locally are always downloaded, even when IgnoreIfExists is set.
                if (!File.Exists(file.LocalPath))
                {
                    LoggerForInheritance<Logger>.Log("Add File : " + file.LocalPath + " (New File)");
                    lock (result)
                    {
                        result.Add(file);
                    }
                    continue;
                }

                // An existing file is refreshed only when IgnoreIfExists is false and its MD5
                // differs from the listed hash.
                if (!file.IgnoreIfExists && !file.Hash.Equals(Hasher.GetMD5Hash(file.LocalPath)))
                {
                    LoggerForInheritance<Logger>.Log("Add File : " + file.LocalPath + " (Hash Code)");
                    lock (result)
                    {
                        result.Add(file);
                    }
                }
            }

            LoggerForInheritance<Logger>.Log("CompareFiles Completed : Added " + result.Count + " Files");
            return result.ToArray();
        }
        #endregion

        public void InstallMsiFile(string filePath)
        {
            LoggerForInheritance<Logger>.Log("InstallMsiFile - "+ filePath);

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath + "가 존재하지 않습니다.");
            }

            var pkgName = Path.GetFileName(filePath);

            LoggerForInheritance<Logger>.Log(pkgName + " 설치 시작");
            // Starts as Failed, so an exception thrown inside MsiInstall is logged and still ends
            // in the failure exception below.
            Installer.InstallerResults result = Installer.InstallerResults.Failed;
            try
            {
                result = Installer.MsiInstall(filePath);
            }
            catch (Exception ex)
            {
                LoggerForInheritance<Logger>.Log(ex, true);
            }

            if (result != Installer.InstallerResults.OK)
            {
                LoggerForInheritance<Logger>.Log(pkgName + " 설치 실패");
                throw new Exception(pkgName + " 설치 중 오류가 발생하였습니다.(" + result + ")");
            }
            LoggerForInheritance<Logger>.Log(pkgName + " 설치 성공");

            LoggerForInheritance<Logger>.Log("InstallSetupFiles() - End");
        }
    }
}
