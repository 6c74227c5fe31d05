// Stand-in for the Stimulsoft reporting library: one rendered page, plain text of a given size (WPF units).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Stimulsoft.Report
{
    /// <summary>
    /// Only text and a size here; the library's StiPage is a container of report components.
    /// </summary>
    public class StiPage
    {
        internal string Text { get; set; } = string.Empty;
        internal double PageWidth { get; set; } = 794;
        internal double PageHeight { get; set; } = 1123;

        internal FrameworkElement CreateVisual(bool dotMatrix)
        {
            return new Border
            {
                Width = PageWidth,
                Height = PageHeight,
                Background = Brushes.White,
                Child = new TextBlock
                {
                    Text = Text,
                    Margin = new Thickness(48),
                    TextWrapping = TextWrapping.Wrap,
                    FontFamily = dotMatrix ? new FontFamily("Courier New") : SystemFonts.MessageFontFamily
                }
            };
        }
    }
}
