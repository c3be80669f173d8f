/*
 * Starts the WPF app by hand: sets MainWindow.xaml as its startup window, then runs it.
 */
using System;
using System.Windows;

namespace RalvaLia.Installer
{
    public class App : Application
    {
        public void InitializeComponent()
        {
            this.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
        }

        [STAThread]
        public static void Main()
        {
            App app = new App();
            // Must come before Run, which opens the StartupUri window.
            app.InitializeComponent();
            app.Run();
        }
    }
}
