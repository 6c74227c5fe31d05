/*
 * A templated button that shows an image source. It fills its template's border with slate blue
 * while the mouse moves over it and clears that background when the mouse leaves.
 */
namespace SydeMex.CyriTia.WPF.Chart
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public class ToolBoxButton : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(ToolBoxButton), null);
        internal Border bContent;
        private SolidColorBrush slBrush = new SolidColorBrush(Colors.SlateBlue);

        public ToolBoxButton()
        {
            // DefaultStyleKey makes WPF look up the control's template in the theme resources of
            // this assembly, and that template is expected to contain the border named bContent.
            base.DefaultStyleKey = typeof(ToolBoxButton);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.bContent = (Border) base.GetTemplateChild("bContent");
            // If the template lacks the bContent part, no handlers are attached and the button
            // never highlights.
            if (this.bContent != null)
            {
                this.bContent.MouseEnter += new MouseEventHandler(this.bContent_MouseEnter);
                this.bContent.MouseLeave += new MouseEventHandler(this.bContent_MouseLeave);
                this.bContent.MouseMove += new MouseEventHandler(this.bContent_MouseMove);
            }
        }

        private void bContent_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void bContent_MouseLeave(object sender, MouseEventArgs e)
        {
            this.bContent.Background = null;
        }

        /// <summary>
        /// The brush is set on each move rather than on enter, so the highlight appears only once
        /// the pointer moves inside the border.
        /// </summary>
        private void bContent_MouseMove(object sender, MouseEventArgs e)
        {
            this.bContent.Background = this.slBrush;
        }

        public ImageSource Source
        {
            get
            {
                return (ImageSource) base.GetValue(SourceProperty);
            }
            set
            {
                base.SetValue(SourceProperty, value);
            }
        }
    }
}
