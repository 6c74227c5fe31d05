// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): the application's lifetime
// service. Launching is raised when the WPF application starts and Closing when it exits; a
// desktop program is never suspended, so Activated and Deactivated do not occur. Switching idle
// detection off keeps the display on, as it keeps the phone's screen unlocked.
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public sealed partial class PhoneApplicationService
    {
        const uint EsContinuous = 0x80000000, EsDisplayRequired = 0x2;
        IdleDetectionMode userIdleDetectionMode;

        public PhoneApplicationService()
        {
            Current = this;
            if (Application.Current == null)
                return;
            Application.Current.Startup += (sender, e) => Launching?.Invoke(this, new LaunchingEventArgs());
            Application.Current.Exit += (sender, e) => Closing?.Invoke(this, new ClosingEventArgs());
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode
        {
            get { return userIdleDetectionMode; }
            set
            {
                userIdleDetectionMode = value;
                SetThreadExecutionState(value == IdleDetectionMode.Disabled ? EsContinuous | EsDisplayRequired : EsContinuous);
            }
        }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        [DllImport("kernel32.dll")]
        static extern uint SetThreadExecutionState(uint flags);
    }

    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public sealed partial class LaunchingEventArgs : EventArgs
    {
    }

    public sealed partial class ActivatedEventArgs : EventArgs
    {
    }

    public sealed partial class DeactivatedEventArgs : EventArgs
    {
    }

    public sealed partial class ClosingEventArgs : EventArgs
    {
    }
}
