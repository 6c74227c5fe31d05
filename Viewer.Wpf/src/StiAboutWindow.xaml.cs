/*
 * Shows an about box with the application's assembly version and the runtime version. The window
 * closes on a left click or on Escape, and its hyperlink opens a website.
 */
namespace Viewer.Wpf {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Reflection;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interaction logic for StiAboutWindow.xaml
    /// </summary>
    public partial class StiAboutWindow : Window {
        #region Constructors
        public StiAboutWindow() {
            this.InitializeComponent();

            // The version comes from the assembly that holds this window's type. Only major, minor
            // and build are shown, the revision is dropped, and the release text is fixed.
            Assembly assembly = Assembly.GetAssembly(this.GetType());
            Version version = assembly.GetName().Version;
            this.lbVersion.Text = string.Format("Version: {0}.{1}.{2} from {3:D}", version.Major.ToString(), version.Minor.ToString(), version.Build.ToString(), "19 September 2011");
            // GetSystemVersion reports the runtime the process is actually running on.
            this.lbNet.Text = ".NET Framework " + System.Runtime.InteropServices.RuntimeEnvironment.GetSystemVersion();
        }
        #endregion

        #region Events
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) this.Close();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e) {
            // Passing a web address to Process.Start hands it to the system's default handler for
            // that address.
            Process.Start("http://www.stimulsoft.com");
        }
        #endregion
    }
}
