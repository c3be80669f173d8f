/*
 * Runs msiexec silently for one package, waits for it to finish and maps its exit code to
 * InstallerResults.
 */
using System.Diagnostics;

namespace EvveVia.UpdateCore
{
    /// <summary>
    /// Windows Installer(msiexec)를 이용한 설치
    /// </summary>
    public static class Installer
    {
        /// <summary>
        /// 설치 결과 (msiexec 종료 코드)
        /// </summary>
        public enum InstallerResults
        {
            /// <summary>
            /// These values must stay equal to the msiexec exit codes, because MsiInstall casts the
            /// process exit code directly to this enum.
            /// </summary>
            OK = 0,
            Failed = 1603,
            UserExit = 1602,
            AnotherInstallInProgress = 1618,
            PackageOpenFailed = 1619,
            PackageInvalid = 1620,
            RebootRequired = 3010,
        }

        /// <summary>
        /// msi 파일을 화면 없이 설치한다.
        /// </summary>
        public static InstallerResults MsiInstall(string msiPath)
        {
            // /i installs the package, /qn shows no user interface and /norestart suppresses an
            // automatic reboot. The path is quoted so that spaces survive.
            var info = new ProcessStartInfo("msiexec", string.Format("/i \"{0}\" /qn /norestart", msiPath))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            using (var process = Process.Start(info))
            {
                // This blocks the calling thread until msiexec exits, with no timeout.
                process.WaitForExit();
                Logger.Log("msiexec 종료 코드 - " + process.ExitCode);

                // 정의되지 않은 종료 코드는 실패
                if (System.Enum.IsDefined(typeof(InstallerResults), process.ExitCode))
                {
                    return (InstallerResults)process.ExitCode;
                }
                return InstallerResults.Failed;
            }
        }
    }
}
