/*
 * A small bordered text box that the gauge places on a canvas and shows beside the mouse. Show
 * sets the text and position and makes it visible. Hide collapses it, and the text is kept until
 * the next Show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Commons
{
    /// <summary>
    /// The gauge's tool tip: a bordered text shown on the gauge's top canvas near the mouse.
    /// </summary>
    public class ToolTip : Border
    {
        public ToolTip()
        {
            _textBlock = new TextBlock();
            Child = _textBlock;
            Background = new SolidColorBrush(Color.FromArgb(0xF0, 0xFF, 0xFF, 0xE1));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(4, 2, 4, 2);
            // The tip never catches mouse input, so it cannot block the elements below it.
            IsHitTestVisible = false;
            // It starts collapsed, so nothing shows until Show is called.
            Visibility = Visibility.Collapsed;
        }

        public void Show(string text, Point position)
        {
            _textBlock.Text = text;
            // The offset of 12 pixels right and down keeps the box clear of the cursor.
            // Canvas.Left and Canvas.Top take effect only while the parent is a Canvas.
            Canvas.SetLeft(this, position.X + 12);
            Canvas.SetTop(this, position.Y + 12);
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        private readonly TextBlock _textBlock;
    }
}
