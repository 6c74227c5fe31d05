/*
 * A list item that runs its example view model when tapped, telling a tap from a drag by whether
 * any manipulation delta arrived. The owning ExamplesListBox hands it a model through Attach and
 * clears it through Detach. IsFirstItem and IsLastItem compare that model against the owner's
 * Items. Once loaded, it hooks the first Button in its visual tree so that the info button runs
 * the model with that button as argument.
 */
using System.Windows.Controls;
using Telerik.Windows.Data;
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace Telerik.QSF.WP
{
    public class ExampleListBoxItem : ListBoxItem
    {
        private ExamplesListBox owner;
        private ExampleViewModel model;

        private Button infoButton;

        /// <summary>
        /// Set when a drag moves the item or the info button is pressed, so the following
        /// manipulation completion does not also count as a tap. It is cleared after each
        /// completion.
        /// </summary>
        private bool manipulated;

        private bool isGroupItem;

        public ExampleListBoxItem()
        {
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
            // WPF raises manipulation events for touch only; a mouse click reaches OnClick here.
            this.MouseLeftButtonUp += (sender, e) => this.OnClick();
        }

        internal void Attach(ExamplesListBox owner, object item)
        {
            this.owner = owner;

            this.model = item as ExampleViewModel;
            this.isGroupItem = this.model is ExampleGroupViewModel;
            this.UpdateBorderThickness();
        }

        internal void Detach(object item)
        {
            this.owner = null;
            this.model = null;
        }

        /// <summary>
        /// Reads the owner set by Attach, so it is only meaningful between Attach and Detach.
        /// </summary>
        private bool IsFirstItem
        {
            get
            {
                if (this.owner.Items.Count == 0)
                {
                    return false;
                }

                return this.owner.Items[0] == this.model;
            }
        }

        private bool IsLastItem
        {
            get
            {
                if (this.owner.Items.Count == 0)
                {
                    return false;
                }

                return this.owner.Items[this.owner.Items.Count - 1] == this.model;
            }
        }

        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);

            VisualStateManager.GoToState(this, "MouseDown", true);
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            base.OnManipulationDelta(e);
            this.manipulated = true;

            // Any movement drops the pressed look and returns to Selected or Normal, depending on
            // the current selection.
            string state = this.IsSelected ? "Selected" : "Normal";
            VisualStateManager.GoToState(this, state, true);
        }

        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            base.OnManipulationCompleted(e);

            if (!this.manipulated)
            {
                this.OnClick();
            }

            this.manipulated = false;
        }

        private void OnClick()
        {
            this.model.Execute();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            infoButton = ElementTreeHelper.FindVisualDescendant<Button>(this);
            if (infoButton != null && infoButton.Visibility != Visibility.Collapsed)
            {
                // Removing before adding keeps a single subscription when Loaded fires again, as
                // it can after the item is re-added to the tree.
                infoButton.Click -= this.OnInfoButtonClick;
                infoButton.Click += this.OnInfoButtonClick;
            }
        }

        private void OnInfoButtonClick(object sender, RoutedEventArgs e)
        {
            this.model.Execute(this.infoButton);
            this.manipulated = true;
        }

        private void UpdateBorderThickness()
        {
        }
    }
}
