// Stand-in for the Windows Phone platform (Microsoft.Phone): a panorama is a WPF ItemsControl of
// PanoramaItems; the default item is brought into view.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public partial class Panorama : ItemsControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Panorama));

        public static readonly DependencyProperty DefaultItemProperty =
            DependencyProperty.Register("DefaultItem", typeof(object), typeof(Panorama), new PropertyMetadata(null, OnDefaultItemChanged));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public object DefaultItem
        {
            get { return GetValue(DefaultItemProperty); }
            set { SetValue(DefaultItemProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is PanoramaItem;

        protected override DependencyObject GetContainerForItemOverride() => new PanoramaItem();

        static void OnDefaultItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panorama = (Panorama)d;
            // The phone Panorama starts its view at the default item, while this stub only raises
            // BringIntoView, which moves nothing unless a scrolling parent handles it.
            var element = panorama.ItemContainerGenerator.ContainerFromItem(e.NewValue) as FrameworkElement ?? e.NewValue as FrameworkElement;
            if (element != null)
                element.BringIntoView();
        }
    }
}
