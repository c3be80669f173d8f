/*
 * Builds an update package. Each file under the source folder, except ignored names and
 * extensions, is zipped on its own into the target folder under the same relative path. The raw
 * file and its zip are also copied into two extra folders, and a FileInfo entry records its server
 * path, local path and the MD5 of the uncompressed file. After the walk, the entry list is saved
 * as the map file. ExtractFile unpacks one such archive into a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EvveVia.Log4net;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// 배포 파일 압축/해제 - 파일 하나당 압축 파일 하나
    /// </summary>
    public static class Compressor
    {
        /// <summary>
        /// 압축 파일 확장자
        /// </summary>
        private const string ZipExt = ".zip";

        /// <summary>
        /// SourceDirectory의 파일들을 하나씩 압축하여 TargetDirectory에 두고, 파일 목록을 MapFilePath에 저장
        /// </summary>
        /// <param name="useBackup">파일 목록 저장시 백업 파일 생성</param>
        public static void CompressDir(CompressOptions options, bool useBackup)
        {
            var source = Path.GetFullPath(options.SourceDirectory);
            var files = new List<FileInfo>();

            // Sorting the paths keeps the order of entries in the map file the same from run to
            // run.
            foreach (var path in Directory.GetFiles(source, "*", SearchOption.AllDirectories).OrderBy(item => item))
            {
                var fileName = Path.GetFileName(path);
                // Ignored names must match the whole file name, ignoring case. Ignored extensions
                // are checked as a case-insensitive suffix of the file name.
                if (options.IgnoreFileNames.Any(item => string.Equals(item, fileName, StringComparison.OrdinalIgnoreCase))
                    || options.IgnoreFileExt.Any(item => fileName.EndsWith(item, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                // Source is a full path, so it is a prefix of every returned path. For example,
                // source C:\out and path C:\out\sub\a.dll give the relative path sub\a.dll and the
                // zip sub\a.dll.zip.
                var relative = path.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                var zipPath = Path.Combine(options.TargetDirectory, relative + ZipExt);

                CompressFile(path, zipPath);
                CopyTo(path, Path.Combine(options.ExtractedFileDirectory, relative));
                CopyTo(zipPath, Path.Combine(options.ExtractedZipFileDirectory, relative + ZipExt));

                // FilePath holds only the bare name, which matches the single entry name that
                // CompressFile writes inside the archive.
                files.Add(new FileInfo
                {
                    FilePath = fileName,
                    ServerPath = Path.Combine(options.ServerRoot, relative + ZipExt),
                    LocalPath = Path.Combine(options.LocalRoot, relative),
                    Hash = Hasher.GetMD5Hash(path),
                    IsLazeInstall = options.LazeInstall,
                    IgnoreIfExists = options.IgnoreFileIfExists.Any(item => string.Equals(item, fileName, StringComparison.OrdinalIgnoreCase)),
                });
                LoggerForInheritance<Logger>.Log("Compress - " + relative);
            }

            // The map file's folder is created first so that Save can write to a path whose
            // folders do not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(options.MapFilePath)));
            FileInfoList.Save(new FileInfoList { Files = files.ToArray() }, options.MapFilePath, useBackup);
        }

        /// <summary>
        /// 압축 파일을 targetDir에 해제 (있는 파일은 덮어씀)
        /// </summary>
        public static void ExtractFile(string archivePath, string targetDir)
        {
            Directory.CreateDirectory(targetDir);
            using (var archive = ZipFile.OpenRead(archivePath))
            {
                foreach (var entry in archive.Entries)
                {
                    // Entries are extracted by name only, so any folder inside the archive is
                    // dropped, and existing files are overwritten.
                    entry.ExtractToFile(Path.Combine(targetDir, entry.Name), true);
                }
            }
        }

        private static void CompressFile(string filePath, string zipPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            // Any earlier archive is deleted first, because Create mode builds a new file.
            // File.Delete does nothing when the file is absent.
            File.Delete(zipPath);
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));
            }
        }

        private static void CopyTo(string filePath, string destPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            // Existing copies at the destination are overwritten.
            File.Copy(filePath, destPath, true);
        }
    }
}
