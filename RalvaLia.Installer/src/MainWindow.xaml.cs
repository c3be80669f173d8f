using EvveVia.Configurations;
using EvveVia.UpdateCore;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaLia.Installer
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            this.InitializeComponent();
            Loaded += MainWindow_Loaded;
        }

        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The install runs on a pool thread so the UI thread stays free; after the await,
            // Close runs back on the UI thread.
            await Task.Run(Install);
            Close();
        }

        private void Install()
        {
            try
            {
                // If the value is absent this reads the empty string, which File.Exists rejects.
                string packFile = RegistryTool.GetValue("RalvaLia", "LazeInstall", string.Empty).ToString();
                // Nothing to install; the Loaded handler closes the window on the UI thread.
                if (!File.Exists(packFile))
                {
                    return;
                }
                var filesInPackFile = XmlBaseSettings<FileInfoList>.Load(packFile, false);
                var downloader = new Downloader(Path.GetDirectoryName(packFile));
                downloader.InstallAndCopyLazeInstallFiles(filesInPackFile.Files);
            }
            catch (Exception ex)
            {
                // The value stays, so the next start of the program tries the install again.
                ex.Log();
                return;
            }
            RegistryTool.SetValue("RalvaLia", "LazeInstall", string.Empty);
        }
    }
}
