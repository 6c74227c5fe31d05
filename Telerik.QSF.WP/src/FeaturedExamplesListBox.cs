/*
 * An ExamplesListBox that looks up its own default style and overrides UpdateDataTemplate with no
 * per-item template changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telerik.QSF.WP
{
    public class FeaturedExamplesListBox : ExamplesListBox
    {
        public FeaturedExamplesListBox() 
        {
            this.DefaultStyleKey = typeof(FeaturedExamplesListBox);

        }

        internal override void UpdateDataTemplate(ExampleListBoxItem item, ExampleViewModel model)
        {
        }

    }
}
