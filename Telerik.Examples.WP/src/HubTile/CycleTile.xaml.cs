/*
 * Gives a cycle hub tile a fixed array of three conversation messages as its DataContext. The tile
 * stays frozen except while the example is displayed.
 */
using Telerik.Examples.WP.HubTile;

namespace Telerik.Examples.WP.HubTile
{
    public partial class CycleTile : ExampleControlBase
    {
        public CycleTile()
        {
            this.InitializeComponent();

            // Each entry sets Text, ContactName and Picture; Picture is a relative path under
            // Images.
            this.cycleTile.DataContext = new ConversationMessage[] {
                new ConversationMessage
                {
                    Text = "Nice and sunny here, hope it lasts longer.",
                    ContactName = "Amy",
                    Picture = "Images/amy.jpg",
                },
                new ConversationMessage
                {
                    Text = "I wish I'm there with you. Still in the office - it'll take more than expected.",
                    ContactName = "Kate",
                    Picture = "Images/kate.jpg",
                },
                new ConversationMessage
                {
                    Text = "Waiting for you guys, almost 30 minutes now. Hurry up, please!",
                    ContactName = "Raj",
                    Picture = "Images/raj.jpg",
                },
            };

            // Frozen after the data is set, the tile stays still until OnDisplayed clears
            // IsFrozen, and OnHidden sets it again.
            this.cycleTile.IsFrozen = true;
        }

        protected override string ExampleName
        {
            get
            {
                return "HubTile.CycleTile";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            this.cycleTile.IsFrozen = false;
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            this.cycleTile.IsFrozen = true;
        }
    }
}
