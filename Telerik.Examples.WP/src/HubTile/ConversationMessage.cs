/*
 * Plain data holder for one message: its text, the contact's name and a picture string.
 */
using System.Windows;

namespace Telerik.Examples.WP.HubTile
{
    public class ConversationMessage
    {
        public string Text { get; set; }
        public string ContactName { get; set; }
        public string Picture { get; set; }
    }
}
