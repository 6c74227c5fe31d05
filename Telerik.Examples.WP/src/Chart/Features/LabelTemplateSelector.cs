/*
 * Carries two settable data templates, Normal and Extended, on a template selector, and adds no
 * selection logic of its own.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public class LabelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Normal { get; set; }
        public DataTemplate Extended { get; set; }
    }
}
