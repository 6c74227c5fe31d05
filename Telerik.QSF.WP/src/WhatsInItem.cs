/*
 * A content control for one action item that runs its view model when tapped. Attach sets both the
 * stored view model and the DataContext, and Detach clears both. A manipulation with no delta
 * counts as a tap: OnClick sets a turnstile transition on the current page and then calls Execute.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.Windows.Data;
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace Telerik.QSF.WP
{
    public class WhatsInItem : ContentControl
    {
        private bool isScreenTap;
        private ActionItemViewModel viewModel;

        public WhatsInItem()
        {
            this.DefaultStyleKey = typeof(WhatsInItem);            
        }

        public ActionItemViewModel DataItem
        {
            get { return viewModel; }
        }

        public void Attach(ActionItemViewModel item)
        {
            viewModel = item;            
            this.DataContext = item;
        }

        public void Detach(ActionItemViewModel item)
        {
            viewModel = null;
            this.DataContext = null;
        }

        /// <summary>
        /// Each manipulation starts as a tap candidate, and any delta cancels it, so a drag or pan
        /// never reaches OnClick.
        /// </summary>
        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);                     
            this.isScreenTap = true;
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            base.OnManipulationDelta(e);
            this.isScreenTap = false;
        }

        protected override void OnManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            base.OnManipulationCompleted(e);
            if (isScreenTap)
            {
                this.OnClick();
            }
        }

        protected virtual void OnClick()
        {
            MainViewModel.Instance.CurrentPage.SetValue(RadTransitionControl.TransitionProperty, new RadTurnstileTransition());

            this.viewModel.Execute();
        }

        /// <summary>
        /// Builds a new one-entry dictionary keyed "Title" with the attached item's header text on
        /// every read.
        /// </summary>
        protected IDictionary<string, string> ItemTitle
        {
            get
            {
                Dictionary<string, string> itemTitle = new Dictionary<string, string>();
                itemTitle.Add("Title", this.DataItem.HeaderText);
                return itemTitle;
            }
        }
    }
}
