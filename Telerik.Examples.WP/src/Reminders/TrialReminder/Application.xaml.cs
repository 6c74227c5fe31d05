/*
 * Code-behind for the application-wide trial reminder example. The constructor sets up a reminder
 * in simulated-trial mode and reads install and run-count figures for display. A button handler
 * then shrinks the allowed trial period to zero and asks the reminder to notify.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Microsoft.Phone.Controls;
namespace Telerik.Examples.WP.Reminders.TrialReminder
{
    public partial class Application 
    {
        public static readonly DependencyProperty UsagesAfterLastReminderProperty = DependencyProperty.Register(
            "UsagesAfterLastReminder", typeof(int), typeof(Application), new PropertyMetadata(0));
        private RadTrialApplicationReminder reminder;
        public DateTime InstallationDate { get; set; }
        public int ApplicationRunsTotal { get; set; }
        public Application()
        {
            InitializeComponent();
            this.reminder = new RadTrialApplicationReminder();
            // An occurrence usage count of 1 means the reminder applies on every usage.
            this.reminder.OccurrenceUsageCount = 1;
            this.reminder.SimulateTrialForTests = true;
            // These values are read once, at construction, so later runs are not shown until the
            // page is created again.
            this.InstallationDate = ApplicationUsageHelper.InitialInstallationDate;
            this.ApplicationRunsTotal = ApplicationUsageHelper.ApplicationRunsCountTotal;
        }
        private void SimulateTrialExpiration(object sender, RoutedEventArgs e)
        {
            // A default TimeSpan has zero length, so the allowed trial period becomes empty just
            // before Notify runs.
            this.reminder.AllowedTrialPeriod = new TimeSpan();
            this.reminder.Notify();
        }
    }
}
