/*
 * Defines a plain mail record and a page that shows one movie list in two list controls, with a
 * button swapping which one is visible. The page hands its items, list control and name to the
 * base class through overrides, and the click handler toggles between the lists.
 */
using System;
using System.Windows;

namespace Telerik.Examples.WP.DataBoundListBox
{
    /// <summary>
    /// Plain settable properties with no validation; Day is stored as text rather than a date.
    /// </summary>
    public class Email
    {
        public Email()
        {
        }

        public string Sender { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public bool HasAttachment { get; set; }

        public string Day { get; set; }
    }

    public partial class Comparison : ListExampleBase
    {
        public Comparison()
        {
            InitializeComponent();
        }

        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            return MovieViewModel.GetAllMovies();
        }

        protected override Telerik.Windows.Controls.RadDataBoundListBox ListBox
        {
            get
            {
                return this.DataBoundListBox;
            }
        }

        protected override string ExampleName
        {
            get
            {
                return "DataBoundListBox.Comparison";
            }
        }

        private void SwitchExampleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsHitTestVisible on SLListBox records which list is currently shown, so it must
            // change together with opacity on both lists.
            if (!this.SLListBox.IsHitTestVisible)
            {
                // The second list is filled only the first time it is shown, and it is given the
                // same collection reference instead of a copy.
                if (this.SLListBox.ItemsSource == null)
                {
                    this.SLListBox.ItemsSource = this.DataBoundListBox.ItemsSource;
                }

                this.SLListBox.Opacity = 1;
                this.SLListBox.IsHitTestVisible = true;

                // Opacity 0 only hides the control, and turning off hit testing keeps the
                // invisible list from catching taps.
                this.DataBoundListBox.Opacity = 0;
                this.DataBoundListBox.IsHitTestVisible = false;

                this.SwitchExampleButton.Content = "Switch to RadDataBoundListBox";
            }
            else
            {
                this.SLListBox.Opacity = 0;
                this.SLListBox.IsHitTestVisible = false;

                this.DataBoundListBox.Opacity = 1;
                this.DataBoundListBox.IsHitTestVisible = true;

                // The button text names the list that the next click will switch to.
                this.SwitchExampleButton.Content = "Switch to SL ListBox";
            }
        }
    }
}
