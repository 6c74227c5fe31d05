using System.Windows.Controls;

namespace Visifire.Gauges
{
    /// <summary>
    /// The text of one scale label, placed and turned by ScaleLabels.
    /// </summary>
    public class ScaleLabel : TextBlock
    {
        public ScaleLabel()
        {
            IsHitTestVisible = false;
        }
    }
}
