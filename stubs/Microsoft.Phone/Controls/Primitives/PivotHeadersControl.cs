// Stand-in for the Windows Phone platform (Microsoft.Phone): the header strip of a pivot template.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls.Primitives
{
    public partial class PivotHeadersControl : ItemsControl
    {
        public static readonly DependencyProperty VisualFirstIndexProperty =
            DependencyProperty.Register("VisualFirstIndex", typeof(int), typeof(PivotHeadersControl), new PropertyMetadata(0));

        // Index of the header shown first in the strip.
        public int VisualFirstIndex
        {
            get { return (int)GetValue(VisualFirstIndexProperty); }
            set { SetValue(VisualFirstIndexProperty, value); }
        }
    }
}
