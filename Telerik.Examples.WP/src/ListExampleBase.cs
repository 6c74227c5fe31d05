using System.Collections;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// Base of the list examples: the first time the example is shown, its list gets the items
    /// that CreateItemsSource returns.
    /// </summary>
    public abstract class ListExampleBase : ExampleControlBase
    {
        public const string NoInternetConnectionMessage = "No internet connection is available. Check your connection and try again.";

        /// <summary>The list to fill; null for examples without one.</summary>
        protected virtual RadDataBoundListBox ListBox
        {
            get
            {
                return null;
            }
        }

        protected virtual bool EnableAsyncBalance
        {
            get
            {
                return false;
            }
        }

        protected virtual IEnumerable CreateItemsSource()
        {
            return null;
        }

        protected virtual void OnItemsBound()
        {
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();

            RadDataBoundListBox list = this.ListBox;
            if (list == null || list.ItemsSource != null)
            {
                return;
            }

            if (this.EnableAsyncBalance)
            {
                list.IsAsyncBalanceEnabled = true;
            }

            list.ItemsSource = this.CreateItemsSource();
            this.OnItemsBound();
        }
    }
}
