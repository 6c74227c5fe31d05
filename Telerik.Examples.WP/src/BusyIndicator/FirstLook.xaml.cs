/*
 * Lets the user step through the busy indicator's animation styles by index. The index starts at 8
 * and moves between 0 and 8, and each button is disabled at its end of the range.
 */
namespace Telerik.Examples.WP.BusyIndicator
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class FirstLook : UserControl
    {
        /// <summary>
        /// Cast straight to AnimationStyle, so each integer from 0 to 8 selects one enum member.
        /// </summary>
        int currentAnimation = 8;

        public FirstLook()
        {
            InitializeComponent();
            this.Loaded += this.FirstLook_Loaded;
        }

        void FirstLook_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateButtonsState();

            this.busyIndicator.IsRunning = true;
        }

        void UpdateButtonsState()
        {
            // At index 8, down is disabled; at 0, up is disabled.
            this.down.IsEnabled = this.currentAnimation < 8;
            this.up.IsEnabled = this.currentAnimation > 0;
        }

        void up_Click(object sender, RoutedEventArgs e)
        {
            // Decrements before the cast, so from 8 the style becomes member 7.
            this.busyIndicator.AnimationStyle = (Telerik.Windows.Controls.AnimationStyle)(--currentAnimation);
            this.UpdateButtonsState();
        }

        void down_Click(object sender, RoutedEventArgs e)
        {
            this.busyIndicator.AnimationStyle = (Telerik.Windows.Controls.AnimationStyle)(++currentAnimation);
            this.UpdateButtonsState();
        }
    }
}
