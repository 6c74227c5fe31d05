// Stand-in for the Windows Phone platform: the plug-in host of Silverlight and its settings, kept
// as they are set (a WPF window has no frame-rate counter to show).
namespace System.Windows.Interop
{
    public sealed partial class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public sealed partial class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
