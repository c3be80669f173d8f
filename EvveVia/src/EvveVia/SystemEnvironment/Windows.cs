/*
 * Reports facts about the running Windows: OS bitness from the runtime or environment variables, a
 * WindowsVersion value mapped from Environment.OSVersion, the product caption from WMI, and the
 * highest .NET Framework folder version. FrameworkVersion chains NetFrameworkInstallationPath,
 * which builds on WindowsPath, into getHighestVersion, which lists folders and parses their names
 * with extractVersion and isNumber. Nothing is cached; each call reads the environment, WMI or the
 * file system again.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security;
using System.Management;

namespace EvveVia.SystemEnvironment
{
    public static class Windows
    {
        /// <summary>
        /// Appended directly to WindowsPath, so it starts with the backslash that the windir value
        /// normally lacks at its end.
        /// </summary>
        private const string FRAMEWORK_PATH = @"\Microsoft.NET\Framework";
        private const string WINDIR = "windir";
        private const string SYSTEMROOT = "SystemRoot";

        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem; 
        }

        /// <summary>
        /// Reports the operating system: a 32-bit process on 64-bit Windows sees "x86" in
        /// PROCESSOR_ARCHITECTURE, so PROCESSOR_ARCHITEW6432, set only there, is read first.
        /// </summary>
        public static int GetOSArchitecture()
        {
            string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") ?? Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // Case-insensitive compare of the first three characters: "x86" gives 32, "AMD64" or
            // "ARM64" give 64, and a missing variable gives 32.
            return ((String.IsNullOrEmpty(pa) || String.Compare(pa, 0, "x86", 0, 3, true) == 0) ? 32 : 64);
        }

        public static WindowsVersion GetWindowsVerstion()
        {
            // Platform selects the family, then Major and Minor pick the release; unmatched
            // combinations fall through to Unknown. Example: Win32NT 6.1 gives Win7Win2008, 6.3
            // gives WIN81, and any 10.x gives WIN10.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32Windows:
                    // Win32Windows releases are told apart by Minor alone: 0, 10 and 90.
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return WindowsVersion.Win95;
                        case 10:
                            string ver = Environment.OSVersion.Version.Revision.ToString();
                            if (ver == "2222A")
                                return WindowsVersion.Win98se;
                            return WindowsVersion.Win98;
                        case 90:
                            return WindowsVersion.WinMe;
                        default:
                            break;
                    }
                    break;
                case PlatformID.Win32S:
                    return WindowsVersion.Win31;
                case PlatformID.Win32NT:
                    switch (Environment.OSVersion.Version.Major)
                    {
                        case 3:
                            return WindowsVersion.WinNT351;
                        case 4:
                            return WindowsVersion.WinNT4;
                        case 5:
                            if (Environment.OSVersion.Version.Minor == 0)
                                return WindowsVersion.Win2000;
                            if (Environment.OSVersion.Version.Minor == 1)
                                return WindowsVersion.XP;
                            if ( Environment.OSVersion.Version.Minor == 2 )
                                return WindowsVersion.Win2003;
                            break;
                        case 6:
                            if (Environment.OSVersion.Version.Minor == 0)
                                return WindowsVersion.VISTA;
                            if (Environment.OSVersion.Version.Minor == 1)
                                return WindowsVersion.Win7Win2008;
                            if (Environment.OSVersion.Version.Minor == 2)
                                return WindowsVersion.WIN8;

                            if (Environment.OSVersion.Version.Minor > 2)
                                return WindowsVersion.WIN81;
                            break;
                        case 10:
                            return WindowsVersion.WIN10;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return WindowsVersion.Unknown;
        }

        public static string WindowsProductName()
        {
                using (var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                using (var results = searcher.Get())
                {
                    // Takes the Caption of the first Win32_OperatingSystem instance; First throws
                    // InvalidOperationException if the query returns none, and a null Caption
                    // yields "Unknown".
                    var name = (from x in results.OfType<ManagementObject>()
                                select x.GetPropertyValue("Caption")).First();
                    return name != null ? name.ToString() : "Unknown";
                }
        }

        /// <returns>.NET Framework Version</returns>
        public static string FrameworkVersion
        {
            get
            {
                // Only SecurityException becomes "Unknown"; others, such as
                // DirectoryNotFoundException from a missing Framework folder, reach the caller.
                try
                {
                    // HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP 로 조회할 방법 없음.
                    return getHighestVersion(NetFrameworkInstallationPath);
                }
                catch (SecurityException)
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Directory order is trusted to be ascending; the last "v*" folder whose name is a
        /// dotted number wins. Example: "v4.0.30319" gives "4.0.30319".
        /// </summary>
        private static string getHighestVersion(string installationPath)
        {
            string[] directories = Directory.GetDirectories(installationPath, "v*");
            string highest = "Unknown";

            // Scans from the end; if no name is numeric, the loop ends holding the first folder's
            // extracted name, and with no "v*" folders at all the result stays "Unknown".
            for (int i = directories.Length - 1; i >= 0; i--)
            {
                highest = extractVersion(directories[i]);

                if (isNumber(highest))
                {
                    return highest;
                }
            }
            return highest;
        }

        private static string extractVersion(string directory)
        {
            // +2 skips the backslash and the leading 'v'; with no backslash LastIndexOf gives −1,
            // so start is 1 and only the first character is dropped.
            int start = directory.LastIndexOf(@"\") + 2;
            return directory.Substring(start, directory.Length - start);
        }

        private static bool isNumber(string str)
        {
            // Accepts dotted numbers, such as "4", "3.5" or "4.0.30319".
            Regex regex = new Regex(@"^[0-9]+(\.[0-9]+)*$");
            return regex.IsMatch(str);
        }

        /// <returns>.NET Framework Path</returns>
        public static string NetFrameworkInstallationPath
        {
            get
            {
                // Example: windir "C:\Windows" gives "C:\Windows\Microsoft.NET\Framework"; if both
                // variables are unset, null plus the constant yields just
                // "\Microsoft.NET\Framework".
                return WindowsPath + FRAMEWORK_PATH;
            }
        }

        /// <returns>Windows Root Path</returns>
        public static string WindowsPath
        {
            get
            {
                // should always be "windir", but no harm in being cautious
                string path = System.Environment.GetEnvironmentVariable(WINDIR);
                // SystemRoot is read only when windir is null or empty; the result is null if both
                // are missing.
                if (string.IsNullOrEmpty(path))
                {
                    path = System.Environment.GetEnvironmentVariable(SYSTEMROOT);
                }
                return path;
            }
        }

        /// <summary>
        /// GetWindowsVerstion returns Unknown (0) when no branch matches.
        /// </summary>
        public enum WindowsVersion
        {
            Unknown = 0,
            Win31 = 1,
            Win95 = 2,
            Win98 = 3,
            Win98se = 4,
            WinMe = 5,
            WinNT351 = 6,
            WinNT4 = 7,
            Win2000 = 8,
            Win2003 = 9,
            Win2008 = 10,
            XP = 11,
            VISTA = 12,
            Win7Win2008 = 13,
            WIN8 = 14,
            WIN81 = 15,
            WIN10 = 16
        }
    }
}
