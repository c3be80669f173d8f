/*
 * Sets all data, setting, report and log paths relative to the folder of the running executable.
 * Also makes dated backup copies of a file in a Backup subfolder beside it.
 */
using System;
using System.IO;
using System.Reflection;

namespace RalvaLia.Model
{
    public static class FilePathDefines
    {
        public static readonly string BaseDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

        public static readonly string SettingXml = Path.Combine(BaseDir, @"SettingsM\Setting.xml");
        public static readonly string KeyMapXml = Path.Combine(BaseDir, @"SettingsM\KeyMap.xml");
        public static readonly string ReportPath = Path.Combine(BaseDir, "ReportM");
        public static readonly string LogPath = Path.Combine(BaseDir, "LogM");
        public static readonly string DataPath = Path.Combine(BaseDir, "DataM");

        public static void BackupFile(string org)
        {
            // A blank path or a missing file is silently skipped.
            if (string.IsNullOrWhiteSpace(org) || !File.Exists(org))
                return;

            var dir = Path.GetDirectoryName(org);
            dir = Path.Combine(dir, "Backup");
            Directory.CreateDirectory(dir);
            var targetName = Path.GetFileNameWithoutExtension(org) + "_" + DateTime.Now.ToString("yyyyMMdd") + ".bak";
            targetName = Path.Combine(dir, targetName);
            var index = 1;
            var targetFullPath = targetName;
            // Never overwrites an earlier backup. Setting.xml first becomes
            // Backup\Setting_yyyyMMdd.bak, then Setting_yyyyMMdd_1.bak, _2 and so on for later
            // copies made the same day.
            while (File.Exists(targetFullPath))
            {
                targetFullPath = Path.Combine(dir, Path.GetFileNameWithoutExtension(targetName) + "_" + index.ToString() + ".bak");
                index++;
            }

            File.Copy(org, targetFullPath, true);
        }
    }
}
