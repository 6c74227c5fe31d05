using System.Windows;
using Microsoft.Phone.Shell;
using Telerik.QSF.WP;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// The examples program: its root frame opens MainPage (the StartupUri), which loads the
    /// example catalogue and shows the home screen. The application's lifetime events go to the
    /// shared MainViewModel, which saves the settings on deactivation and closing.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();

            PhoneApplicationService service = new PhoneApplicationService();
            service.Launching += (sender, e) => MainViewModel.Instance.OnApplicationLaunching();
            service.Activated += (sender, e) => MainViewModel.Instance.OnApplicationActivated();
            service.Deactivated += (sender, e) => MainViewModel.Instance.OnApplicationDeactivated();
            service.Closing += (sender, e) => MainViewModel.Instance.OnApplicationClosing(e);

            RadPhoneApplicationFrame frame = new RadPhoneApplicationFrame();
            MainViewModel.Instance.MainFrame = frame;
            this.RootVisual = frame;
        }
    }
}
