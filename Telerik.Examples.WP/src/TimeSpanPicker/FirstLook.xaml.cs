/*
 * Runs a countdown timer: the picker supplies a nonzero duration, Start copies it into
 * currentValue, and a 100 ms DispatcherTimer subtracts 100 ms on each tick. After every change,
 * four looping lists scroll to the remaining hours, minutes, seconds and tenths, and the progress
 * indicator shows the percent elapsed. Reaching zero stops the timer, vibrates and reloads the
 * picker's value. Pause keeps currentValue so Start resumes, and Reset clears the picker, the
 * value and the lists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Devices;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.TimeSpanPicker
{
    public partial class FirstLook : UserControl
    {
        DispatcherTimer timer;
        /// <summary>
        /// Remaining time; null means nothing is loaded, so the next Start copies the picker's
        /// value.
        /// </summary>
        TimeSpan? currentValue;
        LoopingListDataSource secondsSource;
        LoopingListDataSource minutesSource;
        LoopingListDataSource hoursSource;
        LoopingListDataSource millisecondsSource;
        double secondsScrollOffset = 0;
        double minutesScrollOffset = 0;
        double hoursScrollOffset = 0;
        double millisecondsScrollOffset = 0;

        public FirstLook()
        {
            InitializeComponent();

            this.timer = new DispatcherTimer();
            // The tick handler subtracts the same 100 ms, so changing one without the other makes
            // the countdown run at the wrong speed.
            this.timer.Interval = TimeSpan.FromMilliseconds(100);
            this.timer.Tick += this.OnDispatcherTimer_Tick;
            // Item counts match each digit's range: 0–23 hours, 0–59 minutes and seconds, and 0–9
            // tenths.
            this.hoursSource = new LoopingListDataSource(24);
            this.minutesSource = new LoopingListDataSource(60);
            this.secondsSource = new LoopingListDataSource(60);
            this.millisecondsSource = new LoopingListDataSource(10);

            // One handler fills items for all four lists and tells them apart by sender.
            this.hoursSource.ItemUpdated += this.OnDateTimeSource_ItemUpdated;
            this.minutesSource.ItemUpdated += this.OnDateTimeSource_ItemUpdated;
            this.secondsSource.ItemUpdated += this.OnDateTimeSource_ItemUpdated;
            this.millisecondsSource.ItemUpdated += this.OnDateTimeSource_ItemUpdated;

            this.loopingHours.DataSource = this.hoursSource;
            this.loopingMinutes.DataSource = this.minutesSource;
            this.loopingSeconds.DataSource = this.secondsSource;
            this.loopingMilliseconds.DataSource = this.millisecondsSource;
        }

        private void btnStartStop_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleStartStop();
        }

        private void OnDateTimeSource_ItemUpdated(object sender, LoopingListDataItemEventArgs e)
        {
            // The tenths list shows one digit, so index 7 reads "7"; the others pad to two digits,
            // so index 7 reads "07".
            if (sender == this.millisecondsSource)
            {
                e.Item.Text = e.Index.ToString();
            }
            else
            {
                e.Item.Text = string.Format("{0:D2}", e.Index);
            }
        }

        private void OnDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Example: with 0.2 s left, the ticks show 0.1 and then 0, and the next tick takes the
            // else branch. A null currentValue also compares false and lands there.
            if (this.currentValue > TimeSpan.Zero)
            {
                this.currentValue = this.currentValue.Value.Subtract(TimeSpan.FromMilliseconds(100));
            }
            else
            {
                // Timer ticked
                this.timer.Stop();
                this.btnStart.Content = "Start";
                // Reloading the picked value lets the next Start run the full duration again.
                this.currentValue = this.timeSpanPicker.Value;

                VibrateController.Default.Start(TimeSpan.FromMilliseconds(500));
            }

            this.UpdateLoopingListsAndIndicator();
        }

        private void UpdateLoopingListsAndIndicator()
        {
            // Integer division turns milliseconds into tenths: 450 ms selects index 4.
            this.AnimateLoopingListForIndex(this.loopingMilliseconds, this.currentValue.Value.Milliseconds / 100);

            this.AnimateLoopingListForIndex(this.loopingSeconds, this.currentValue.Value.Seconds);
            this.AnimateLoopingListForIndex(this.loopingMinutes, this.currentValue.Value.Minutes);
            this.AnimateLoopingListForIndex(this.loopingHours, this.currentValue.Value.Hours);

            // Percent elapsed: with 10 s picked and 2.5 s left, 100 − 100 × 0.25 = 75. Both
            // currentValue and the picker's value must be non-null here, or .Value throws.
            this.elapsedTimeIndicator.Value = 100.0 - 100.0 * (this.currentValue.Value.TotalMilliseconds / this.timeSpanPicker.Value.Value.TotalMilliseconds);
        }

        private void AnimateLoopingListForIndex(RadLoopingList list, int index)
        {
            // Each row occupies ItemHeight plus spacing on both sides, and the offset is negative
            // to scroll upward: index 3 with height 60 and spacing 5 goes to −210.
            list.AnimateVerticalOffset(
                -index * (list.ItemHeight + list.ItemSpacing * 2),
                TimeSpan.FromMilliseconds(150),
                new ElasticEase { EasingMode = EasingMode.EaseOut, Oscillations = 3, Springiness = 3 });
        }

        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            this.ResetValue();
        }

        private void timeSpanPicker_ValueChanged(object sender, ValueChangedEventArgs<object> args)
        {
            if (this.timer.IsEnabled)
            {
                // Stop, clear, then start makes ToggleStartStop reload the new picked value and
                // restart from it. If the new value is null, the second toggle returns early and
                // the countdown stays stopped.
                this.ToggleStartStop();
                this.currentValue = null;
                this.ToggleStartStop();
            }
            else
            {
                // When stopped, a non-null value is shown at once as the remaining time, and Start
                // is enabled only while a value is picked.
                if (this.btnStart.IsEnabled && args.NewValue != null)
                {
                    this.currentValue = (TimeSpan)args.NewValue;
                    this.UpdateLoopingListsAndIndicator();
                }
                else
                {
                    this.btnStart.IsEnabled = args.NewValue != null;
                    if (this.btnStart.IsEnabled)
                    {
                        this.currentValue = (TimeSpan)args.NewValue;
                        this.UpdateLoopingListsAndIndicator();
                    }
                }
            }         
        }

        private void ResetValue()
        {
            this.btnStart.IsEnabled = false;
            this.btnStart.Content = "Start";
            this.currentValue = null;
            this.timeSpanPicker.Value = null;
            this.elapsedTimeIndicator.Value = 0;

            // Stop the timer if started
            this.timer.Stop();

            // Reset the LoopingLists to default state
            this.loopingMilliseconds.SelectedIndex = 0;
            this.loopingSeconds.SelectedIndex = 0;
            this.loopingMinutes.SelectedIndex = 0;
            this.loopingHours.SelectedIndex = 0;

            // Refresh the LoopingLists
            CubicEase easing = new CubicEase { EasingMode = EasingMode.EaseOut };
            this.loopingMilliseconds.AnimateVerticalOffset(0, TimeSpan.FromMilliseconds(500), easing);
            this.loopingSeconds.AnimateVerticalOffset(0, TimeSpan.FromMilliseconds(500), easing);
            this.loopingMinutes.AnimateVerticalOffset(0, TimeSpan.FromMilliseconds(500), easing);
            this.loopingHours.AnimateVerticalOffset(0, TimeSpan.FromMilliseconds(500), easing);
        }

        private void ToggleStartStop()
        {
            if (this.timer.IsEnabled)
            {
                this.timer.Stop();
                this.btnStart.Content = "Start";
            }
            else
            {
                if(!this.timeSpanPicker.Value.HasValue)
                {
                    return;
                }

                // Only a null currentValue is reloaded, so Start after Pause resumes from the
                // remaining time rather than the full duration.
                if (!this.currentValue.HasValue)
                {
                    this.currentValue = this.timeSpanPicker.Value.Value;
                }

                this.timer.Start();
                this.btnStart.Content = "Pause";
            }
        }

        private void timeSpanPicker_ValueChanging(object sender, ValueChangingEventArgs<object> args)
        {
            if (args.NewValue == null)
            {
                return;
            }

            // Ensure non-zero TimeSpan value
            if (((TimeSpan)args.NewValue).TotalMilliseconds == 0)
            {
                args.Cancel = true;
                RadMessageBox.Show(
                    "Invalid Time Span value",
                    MessageBoxButtons.OK,
                    "The time span must be non-zero!");
            }
        }
    }
}
