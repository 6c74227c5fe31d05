/*
 * Shows 40 palette colors as buttons in rows of ten; a click sets SelectedColor, and its change
 * callback repaints the preview below the buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>Picks a color from the chart palette; the chosen color shows in a preview and is SelectedColor.</summary>
    public class ColorPicker : ContentControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color),
            typeof(ColorPicker), new FrameworkPropertyMetadata(Colors.Black, (d, e) => ((ColorPicker)d).fPreview.Background = new SolidColorBrush((Color)e.NewValue)));

        private const int Swatches = 40;
        private readonly Border fPreview = new Border { Height = 24, Margin = new Thickness(2), BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };

        public ColorPicker()
        {
            // Each button is 20 wide with a margin of 1 on each side, 22 in all, so ten fit in a
            // row and the 40 swatches make four rows.
            WrapPanel swatches = new WrapPanel { Width = 10 * 22 };
            for (int i = 0; i < Swatches; i++)
            {
                Color c = TPalettePool.GetColor(i);
                Button b = new Button { Width = 20, Height = 20, Margin = new Thickness(1), Background = new SolidColorBrush(c), ToolTip = c.ToString() };
                // c is declared inside the loop, so each handler keeps its own color rather than
                // the last one.
                b.Click += (s, e) => SelectedColor = c;
                swatches.Children.Add(b);
            }
            StackPanel root = new StackPanel();
            root.Children.Add(swatches);
            root.Children.Add(fPreview);
            Content = root;
            // The change callback does not run for the default Black, so the preview is painted
            // here by hand.
            fPreview.Background = new SolidColorBrush(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }
}
