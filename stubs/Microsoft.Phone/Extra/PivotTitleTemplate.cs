// Stand-in for the Windows Phone platform (Microsoft.Phone): the pivot's title template (used by the QSF pivot pages).
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public partial class Pivot
    {
        public static readonly DependencyProperty TitleTemplateProperty =
            DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(Pivot));

        public DataTemplate TitleTemplate
        {
            get { return (DataTemplate)GetValue(TitleTemplateProperty); }
            set { SetValue(TitleTemplateProperty, value); }
        }
    }
}
