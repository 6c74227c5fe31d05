/*
 * Drives a toggle-switch demo. Toggling notifications slides a panel open or shut with one shared
 * 150 ms height animation. A preview button shows the message text in a message box that vibrates
 * according to the vibrate switch, and checking that switch gives a short vibration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.ToggleSwitch
{
    public partial class FirstLook : UserControl
    {
        RadResizeHeightAnimation slideAnimation;

        public FirstLook()
        {
            InitializeComponent();
            this.slideAnimation = new RadResizeHeightAnimation();
            this.slideAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(150));
        }

        /// <summary>
        /// Adds each child's desired height to the panel's own, giving the height that the opening
        /// animation expands to.
        /// </summary>
        private double NotificationsDesiredHeight
        {
            get
            {
                double height = this.notificationPanel.DesiredSize.Height;
                foreach(UIElement child in this.notificationPanel.Children)
                {
                    height += child.DesiredSize.Height;
                }
                return height;
            }
        }

        private void OnNotificationCheckedChanged(object sender, Telerik.Windows.Controls.CheckedChangedEventArgs e)
        {
            if (e.NewState)
            {
                this.slideAnimation.StartHeight = 0;
                this.slideAnimation.EndHeight = this.NotificationsDesiredHeight;
                RadAnimationManager.Play(this.notificationPanel, this.slideAnimation);
            }
            else
            {
                // Closing starts from the current rendered height, so a panel caught mid-animation
                // shrinks from where it is rather than jumping.
                this.slideAnimation.StartHeight = this.notificationPanel.ActualHeight;
                this.slideAnimation.EndHeight = 0;
                RadAnimationManager.Play(this.notificationPanel, this.slideAnimation);
            }
        }

        private void OnPreviewNotificationClick(object sender, RoutedEventArgs e)
        {
            // The cast on IsChecked throws if the switch reports null.
            RadMessageBox.Show("Notification", MessageBoxButtons.OK, this.messageText.Text, null, false, (bool)this.vibrateSwitch.IsChecked);
        }

        private void OnVibrationSwitchChecked(object sender, RoutedEventArgs e)
        {
            Microsoft.Devices.VibrateController.Default.Start(TimeSpan.FromSeconds(0.1));
        }
    }
}
