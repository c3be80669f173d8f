using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace EvveVia
{
    public static class FilePath
    {
        /// <summary>
        /// 프로그램 파일 폴더의 경로를 반환한다. 운영체제 아키텍쳐에 의존하므로 명시적으로 getX64 항목의 값에 따라 경로를 반환한다
        /// </summary>
        public static string GetProgramFilesPath(bool getX64 = false)
        {
            // ProgramFiles follows the process bitness, so a 32-bit process on 64-bit Windows gets
            // the x86 folder here too.
            if (getX64)
                return  Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

           return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        }


        /// <summary>
        /// 실행파일의 경로를 출력함
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentExecutingPath()
        {
            // GetEntryAssembly is null when unmanaged code hosts the process, and this then
            // throws. CodeBase is a URI, so "%20" is unescaped back to a space and forward slashes
            // are flipped to backslashes.
            return Path.GetDirectoryName(Uri.UnescapeDataString(new Uri(Assembly.GetEntryAssembly().CodeBase).AbsolutePath)).Replace('/', '\\');
        }

        public static string ComineWithExcuting(params string[] paths)
        {
            List<string> lis = new List<string>();
            lis.Add(GetCurrentExecutingPath());
            lis.AddRange(paths);
            // A rooted entry in paths discards everything before it, including the executable
            // folder. For example, ("data", "a.txt") gives "<exe folder>\data\a.txt".
            return Path.Combine(lis.ToArray());
        }

        /// <summary>
        /// 실행파일의 경로를 출력. 경로 맨 뒤에 파일명이 붙어있다
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentExcutingPathWithFileName()
        {
            return Uri.UnescapeDataString(new Uri(Assembly.GetEntryAssembly().CodeBase).AbsolutePath).Replace('/', '\\');
        }


        /// <summary>
        /// Directory를 체크하고 해당 디렉토리가 존재하지 않으면 생성
        /// </summary>
        /// <param name="path">Directory 경로</param>
        /// <returns>Directory 성공/실패 여부</returns>
        public static bool CheckExistsAndCreateDir(string path)
        {
            // Creates any missing parent folders as well. An existing folder returns true, and any
            // failure returns false.
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                if (di.Exists == false)
                {
                    di.Create();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 지정한 폴더 경로 문자열이 이미 다른 폴더나 파일을 포함하고 있으면 폴더삭제
        /// </summary>
        /// <param name="targetDir"></param>
        public static void DeleteDirectory(string targetDir)
        {
            // Every failure is swallowed, including a locked file that DeleteFile could not
            // remove. Part of the tree can therefore remain with no signal to the caller.
            try
            {
                // Clears read-only so the folder itself can be deleted.
                File.SetAttributes(targetDir, FileAttributes.Normal);
                string[] files = Directory.GetFiles(targetDir);
                string[] dirs = Directory.GetDirectories(targetDir);

                foreach (string file in files)
                {
                    DeleteFile(file);
                }

                // Contents go first because the final Delete is non-recursive and fails on a
                // non-empty folder.
                foreach (string dir in dirs)
                {
                    DeleteDirectory(dir);
                }

                Thread.Sleep(10);
                Directory.Delete(targetDir, false);
            }
            catch (Exception)
            {
                // 사용하지 않는 경우 예외가 발생하더라도 무시
            }
        }

        /// <summary>
        /// Parameter로 지정한 Path에 File 삭제
        /// </summary>
        /// <param name="file"></param>
        public static void DeleteFile(string file)
        {
            try
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            catch (Exception)
            {
                // 사용하지 않는 경우 예외가 발생하더라도 무시
            }
        }

        /// <summary>
        /// 	존재하는 File 이면 지우고 없는 것을 확인
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool CheckExistsAndDeleteFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    FilePath.DeleteFile(filename);
                }

                // Checked again because DeleteFile swallows its errors. True means the file is
                // gone, whether or not it existed beforehand.
                if (File.Exists(filename))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Old Txt 파일명을 New Text 파일명으로 바뀐다
        /// </summary>
        /// <param name="orgFile"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        public static string ChangeExtension(string orgFile, string ext)
        {
            // ext may carry the dot or not: ("a.txt", "csv") gives "a.csv". A null ext removes the
            // extension.
            return Path.ChangeExtension(orgFile, ext);
        }

        /// <summary>
        /// 해당 파일 뒤에 문자열을 첨가함.
        /// ex)기본파일명 + 첨가할파일명
        /// </summary>
        /// <param name="orgFile"></param>
        /// <param name="addText"></param>
        /// <returns></returns>
        public static string AddFileName(string orgFile, string addText)
        {
            // ("C:\dir\report.txt", "_1") gives "C:\dir\report_1.txt", and a bare file name stays
            // bare.
            string str = Path.GetFileNameWithoutExtension(orgFile) + addText;
            string ext = Path.GetExtension(orgFile);
            string path = Path.GetDirectoryName(orgFile);

            if (string.IsNullOrEmpty(path))
                return str + ext;
            // A root such as "C:\" already ends in a separator, so a second one is not added.
            if (path[path.Length - 1] != '\\')
                path = path + "\\";

            return path + str + ext;
        }

        /// <summary>
        /// 파일의존재여부를 확인 이름에 _번호를 붙여 리턴한다
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string CheckFileExistsAndGetNextNoName(string fileName)
        {
            string nextFileName = fileName;

            int i = 1;
            // Suffixes are applied to the original name, not stacked: report.txt, then
            // report_1.txt, then report_2.txt. The input comes back unchanged when no such file
            // exists.
            while (File.Exists(nextFileName))
            {
                nextFileName = FilePath.AddFileName(fileName, "_" + i);
                i++;
            }

            return nextFileName;
        }
    }
}
