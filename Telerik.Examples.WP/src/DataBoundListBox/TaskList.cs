namespace Telerik.Examples.WP.DataBoundListBox
{
    /// <summary>
    /// One to-do list of the item reorder example: its title, its entries and its accent colour.
    /// </summary>
    public class TaskList
    {
        public string ListTitle { get; set; }
        public string ListValue { get; set; }
        public string TaskAccent { get; set; }
    }
}
