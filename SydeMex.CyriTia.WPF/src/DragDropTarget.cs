/*
 * A WPF control that runs a looping-or-timed storyboard from its own template on the LayoutRoot
 * border once the template is applied, and can halt it later through StopAnimation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SydeMex.CyriTia.WPF
{
    public class DragDropTarget : Control
    {
        public DragDropTarget()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.Storyboard1 = ((Storyboard)(this.Template.Resources["Storyboard1"]));
            // Passing true makes the storyboard controllable, which the Stop call in StopAnimation
            // needs in order to halt it on the same element.
            this.Storyboard1.Begin(((FrameworkElement)((Border)(this.GetTemplateChild("LayoutRoot")))), true);
        }

        internal void StopAnimation()
        {
            // Storyboard1 stays null until OnApplyTemplate has run.
            if ((this.Storyboard1 != null))
            {
                this.Storyboard1.Stop(((FrameworkElement)((Border)(this.GetTemplateChild("LayoutRoot")))));
            }
        }

        // Fields
        private Storyboard Storyboard1;

        // Constructors
        static DragDropTarget()
        {
            // Makes the theme style keyed to this type the default look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DragDropTarget), new FrameworkPropertyMetadata(typeof(DragDropTarget)));
        }
    }
}
