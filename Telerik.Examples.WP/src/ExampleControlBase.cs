using System.Windows;
using System.Windows.Controls;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// Base of the examples that run only while they are shown: the example page shows one pivot
    /// item at a time, so an example is displayed while it is loaded and hidden once unloaded.
    /// </summary>
    public abstract class ExampleControlBase : UserControl
    {
        private bool isDisplayed;

        protected ExampleControlBase()
        {
            this.Loaded += (sender, e) => this.SetDisplayed(true);
            this.Unloaded += (sender, e) => this.SetDisplayed(false);
        }

        /// <summary>The example's path in the catalogue, e.g. "Chart.Features.LiveFeed".</summary>
        protected abstract string ExampleName { get; }

        protected virtual void OnDisplayed()
        {
        }

        protected virtual void OnHidden()
        {
        }

        private void SetDisplayed(bool displayed)
        {
            if (this.isDisplayed == displayed)
            {
                return;
            }

            this.isDisplayed = displayed;
            if (displayed)
            {
                this.OnDisplayed();
            }
            else
            {
                this.OnHidden();
            }
        }
    }
}
