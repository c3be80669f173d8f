/*
 * At startup, sets up the device library's default logger, then launches RalvaLia.Installer.exe
 * when the registry value LazeInstall under RalvaLia names a file that exists. Any error there is
 * logged and startup goes on.
 */
using EvveVia.UpdateCore;
using System;
using System.IO;
using System.Windows;

namespace RalvaLia
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            EvveVia.Devices.AutoStamper.AT50.Logger.CreateLoggerDefault();

            try
            {
                string path = RegistryTool.GetValue("RalvaLia", "LazeInstall", string.Empty).ToString();
                if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
                    ProcessManager.ExcuteAp("RalvaLia.Installer.exe", false, true);
            }
            catch(Exception exc)
            {
                Logger.Log(exc, true);
            }
        }
    }
}
