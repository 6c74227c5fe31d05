/*
 * Keeps the custom hub tile frozen while the example is off screen: it is frozen on construction
 * and on hide, and unfrozen on display.
 */
using Telerik.Examples.WP.HubTile;

namespace Telerik.Examples.WP.HubTile
{
    public partial class CustomTile : ExampleControlBase
    {
        public CustomTile()
        {
            InitializeComponent();
            // Starts frozen, so the tile stays still until the example is first displayed.
            customTile.IsFrozen = true;
        }

        protected override string ExampleName
        {
            get
            {
                return "HubTile.CustomTile";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            customTile.IsFrozen = false;
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            customTile.IsFrozen = true;
        }
    }
}
