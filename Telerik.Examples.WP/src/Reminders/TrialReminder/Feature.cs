/*
 * Code-behind for the feature trial reminder example. The page counts taps on a button against a
 * trial usage limit set by a numeric up-down control, and it shows the remaining free taps and
 * usages through bound dependency properties. InitExample puts the page and the reminder back to
 * their starting state. TapHere uses up free taps and usages and notifies the reminder. The
 * spinner handler moves the limit up or down by one. Once the usages reach zero the page switches
 * to an expired state, and TryAgain resets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
namespace Telerik.Examples.WP.Reminders.TrialReminder
{
    public partial class Feature
    {
        public static readonly DependencyProperty FreeTapsCountProperty = DependencyProperty.Register(
            "FreeTapsCount", typeof(int), typeof(Feature), new PropertyMetadata(0));
        public static readonly DependencyProperty FeatureUsagesProperty = DependencyProperty.Register(
            "FeatureUsages", typeof(int), typeof(Feature), new PropertyMetadata(0));
        private RadTrialFeatureReminder featureReminder;
        public int FreeTapsCount
        {
            get { return (int)GetValue(FreeTapsCountProperty); }
            set
            {
                SetValue(FreeTapsCountProperty, value);
            }
        }
        public int FeatureUsages
        {
            get { return (int)GetValue(FeatureUsagesProperty); }
            set
            {
                SetValue(FeatureUsagesProperty, value);
            }
        }
        public Feature()
        {
            InitializeComponent();
            // Setting the page as its own DataContext lets the XAML bind to FreeTapsCount and
            // FeatureUsages.
            this.DataContext = this;
            this.InitExample();
        }
        private void InitExample()
        {
            this.button.IsEnabled = true;
            this.button.Content = "tap here";
            this.numericUpDown.Visibility = Visibility.Visible;
            this.numericUpDown.RepeatIntervalDecrementStep = TimeSpan.MaxValue; 
            this.tryAgain.Visibility = Visibility.Collapsed;
            // On the first run featureReminder is still null here, so the ValueChanged handler
            // does nothing. On a reset it adjusts the counts, but the lines below overwrite them.
            this.numericUpDown.Value = 3;
            this.FreeTapsCount = 1;
            this.FeatureUsages = (int)this.numericUpDown.Value;
            this.featureReminder = new RadTrialFeatureReminder();
            this.featureReminder.FeatureId = 1;
            this.featureReminder.SimulateTrialForTests = true;
            this.featureReminder.UsageCount = 0;
            // The trial limit starts equal to the spinner value, 3, and one of those taps is free.
            this.featureReminder.AllowedTrialUsageCount = this.FeatureUsages;
            this.featureReminder.AllowUsersToSkipFurtherReminders = false;
            this.featureReminder.OccurrenceUsageCount = 1;
            this.featureReminder.FreeUsageCount = this.FreeTapsCount;
        }
        private void ChangeToExpiredState()
        {
            this.button.IsEnabled = false;
            this.button.Content = "expired";
            this.numericUpDown.Visibility = Visibility.Collapsed;
            this.tryAgain.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Starting from 3 usages and 1 free tap: the first tap makes UsageCount 1, FreeTapsCount 0
        /// and FeatureUsages 2. The third tap brings FeatureUsages to 0 and expires the page.
        /// </summary>
        private void TapHere(object sender, RoutedEventArgs e)
        {
            this.featureReminder.UsageCount++;
            if (this.FreeTapsCount > 0)
            {
                this.FreeTapsCount--;
            }
            // Notify runs after UsageCount is raised, so the reminder sees the current tap.
            this.featureReminder.Notify();
            if (this.FeatureUsages > 0)
            {
                this.FeatureUsages--;
            }
            if (this.FeatureUsages <= 0)
            {
                this.ChangeToExpiredState();
            }
        }
        private void TryAgain(object sender, RoutedEventArgs e)
        {
            this.InitExample();
        }
        /// <summary>
        /// Each change moves the limit by exactly one, whatever the size of the step. Lowering the
        /// spinner can also expire the page when no usages remain.
        /// </summary>
        private void numericUpDown_ValueChanged(object sender, ValueChangedEventArgs<double> e)
        {
            if (this.featureReminder != null)
            {
                if (e.NewValue > e.OldValue)
                {
                    this.featureReminder.AllowedTrialUsageCount = this.featureReminder.AllowedTrialUsageCount + 1;
                    this.FeatureUsages++;
                }
                else
                {
                    this.featureReminder.AllowedTrialUsageCount = this.featureReminder.AllowedTrialUsageCount - 1;
                    if (this.FeatureUsages > 0)
                    {
                        this.FeatureUsages--;
                    }
                    if (this.FeatureUsages <= 0)
                    {
                        this.ChangeToExpiredState();
                    }
                }
            }
        }
    }
}
