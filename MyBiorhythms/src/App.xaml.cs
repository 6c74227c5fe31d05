/*
 * Sets up the phone application shell. The constructor hooks the unhandled-exception handler,
 * loads the XAML, then builds the root frame once through InitializePhoneApplication. The frame
 * becomes the root visual only after its first Navigated event, and that handler then detaches
 * itself. With a debugger attached, navigation failures and unhandled exceptions break into it.
 * The four lifecycle handlers are empty.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace MyBiorhythms
{
    public partial class App : Application
    {
        // 应用程序的根框架
        public PhoneApplicationFrame RootFrame { get; private set; }

        // 是否已完成电话应用程序初始化
        private bool phoneApplicationInitialized = false;

        // 构造函数
        public App()
        {
            // 未捕获异常的处理
            DispatcherUnhandledException += Application_UnhandledException;

            InitializeComponent();

            InitializePhoneApplication();

            // 调试时显示帧率并禁用空闲检测
            if (Debugger.IsAttached)
            {
                // The frame rate counter overlay is shown only while debugging.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // Disabling idle detection keeps the app running when the phone is left idle
                // during a debug session.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        // 应用程序启动时执行
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 应用程序激活时执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 应用程序停用时执行
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 应用程序关闭时执行
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 导航失败时执行
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // This only pauses in the debugger; without one, the failure gets no further handling
            // here.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        // 出现未处理的异常时执行
        private void Application_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // e.Handled is not set, so the exception is still unhandled after the break.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        // 初始化电话应用程序，只执行一次
        private void InitializePhoneApplication()
        {
            // The guard stops a second call from building another frame and subscribing the
            // handlers twice.
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            // The frame is not made the root visual yet; CompleteInitializePhoneApplication does
            // that once the first page has navigated.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // 首次导航完成后设置根视觉对象
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (this.RootVisual != RootFrame)
                this.RootVisual = RootFrame;

            // Detaching means this runs for the first navigation only, and later navigations leave
            // RootVisual alone.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
