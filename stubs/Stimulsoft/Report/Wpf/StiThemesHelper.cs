// Stand-in for the Stimulsoft reporting library: loads the (single, plain) theme into a window's resources.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Stimulsoft.Report.Wpf
{
    public static class StiThemesHelper
    {
        public static void LoadTheme(Window window)
        {
            var ribbonButton = new Style(typeof(RibbonButton));
            ribbonButton.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Transparent));
            ribbonButton.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            ribbonButton.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(8, 2, 8, 2)));
            var theme = new ResourceDictionary();
            theme.Add(typeof(RibbonButton), ribbonButton);
            window.Resources.MergedDictionaries.Add(theme);
        }
    }
}
