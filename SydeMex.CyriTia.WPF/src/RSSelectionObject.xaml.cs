/*
 * Draws a grid's selection highlight. Two brush dependency properties are pushed onto LayoutRoot's
 * Background and BorderBrush through one shared change callback. Mode shows or hides the fill
 * through its opacity according to a modifier-key state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SydeMex.CyriTia.WPF
{
    public partial class SelectionObject : UserControl
    {
        private InternalGrid grid;

        public SelectionObject(InternalGrid g)
        {
            InitializeComponent();
            grid = g;
        }

        public Brush SelectionBackground
        {
            get { return (Brush)GetValue(SelectionBackgroundProperty); }
            set { SetValue(SelectionBackgroundProperty, value); }
        }

        public static readonly DependencyProperty SelectionBackgroundProperty = DependencyProperty.Register("SelectionBackground", typeof(Brush),
            typeof(SelectionObject), new PropertyMetadata(HeaderPropertiesChanged));

        public Brush SelectionBorderBrush
        {
            get { return (Brush)GetValue(SelectionBorderBrushProperty); }
            set { SetValue(SelectionBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectionBorderBrushProperty = DependencyProperty.Register("SelectionBorderBrush", typeof(Brush),
            typeof(SelectionObject), new PropertyMetadata(HeaderPropertiesChanged));

        /// <summary>
        /// Both properties use this one callback, so it checks e.Property to choose which
        /// LayoutRoot brush to set. It skips the update while LayoutRoot is still null.
        /// </summary>
        private static void HeaderPropertiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sd = (SelectionObject)d;
            if (e.Property == SelectionBackgroundProperty && sd.LayoutRoot != null)
            {
                sd.LayoutRoot.Background = e.NewValue as Brush;
            }
            if (e.Property == SelectionBorderBrushProperty && sd.LayoutRoot != null)
            {
                sd.LayoutRoot.BorderBrush = e.NewValue as Brush;
            }
        }

       private ModifierKeys fMode;
       public ModifierKeys Mode
       {
           get
           {
               return fMode;
           }
           set
           {
               fMode = value;
               // This sets Opacity on the Background brush object itself, not on the element, so a
               // background must already be present. It is 1 with no modifiers and 0 for any
               // modifier combination, which leaves only the border visible.
               LayoutRoot.Background.Opacity = fMode == ModifierKeys.None ? 1 : 0;
           }
       }

        public void ApplySelection()
        {

        }
    }
}
