/*
 * Chooses a slide view item template from the album's Id. The remainder of Id divided by 3 picks
 * one of three templates set from outside.
 */
using System.Windows;
using Telerik.Examples.Common;
using Telerik.Windows.Controls;
namespace Telerik.Examples.WP.Rating
{
    public class SlideViewItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template1 { get; set; }
        public DataTemplate Template2 { get; set; }
        public DataTemplate Template3 { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var albumData = item as AlbumData;
            // For Id 1 the remainder is 1, so Template1; Id 2 gives Template2; Id 3 gives 0, so
            // Template3; Id 4 starts over at Template1.
            if (albumData != null && albumData.Id % 3 == 1)
            {
                return this.Template1;
            }
            if (albumData != null && albumData.Id % 3 == 2)
            {
                return this.Template2;
            }
            // Anything that is not an AlbumData, including null, also ends up here.
            return this.Template3;
        }
    }
}
