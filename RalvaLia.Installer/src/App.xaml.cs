using System;
using System.Windows;

namespace RalvaLia.Installer
{
    public class App : Application
    {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {

            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }

        [global::System.STAThreadAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            // InitializeComponent sets StartupUri to MainWindow.xaml, so Run opens MainWindow,
            // which runs the install and then closes.
            app.InitializeComponent();
            app.Run();
        }
    }
}
