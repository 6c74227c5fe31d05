// Stand-in for the Windows Phone platform (Microsoft.Phone): a pivot is a WPF TabControl of
// PivotItems. A locked pivot shows only the header of the selected item.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public partial class Pivot : TabControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Pivot));
        public static readonly DependencyProperty TitleTemplateProperty =
            DependencyProperty.Register("TitleTemplate", typeof(DataTemplate), typeof(Pivot));

        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.Register("IsLocked", typeof(bool), typeof(Pivot), new PropertyMetadata(false, OnIsLockedChanged));

        /// <summary>
        /// Title and TitleTemplate are only stored here; the phone's Pivot shows the title above
        /// its headers.
        /// </summary>
        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public DataTemplate TitleTemplate
        {
            get { return (DataTemplate)GetValue(TitleTemplateProperty); }
            set { SetValue(TitleTemplateProperty, value); }
        }

        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        static void OnIsLockedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pivot = (Pivot)d;
            for (int i = 0; i < pivot.Items.Count; i++)
            {
                var container = pivot.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                if (container != null && i != pivot.SelectedIndex)
                    container.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
