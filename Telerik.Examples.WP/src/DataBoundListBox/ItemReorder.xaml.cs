/*
 * Supplies a RadDataBoundListBox page with a fixed set of ten TaskList entries, each having a
 * title, a summary line and an accent colour. The base class gets the example's name, the list box
 * control and its items through the three overrides. CreateItemsSource builds the list, keeps it
 * in a field and returns it.
 */
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Examples.WP.DataBoundListBox
{
    public partial class ItemReorder : ListExampleBase
    {
        /// <summary>
        /// Set by CreateItemsSource; each call replaces it with a newly built list.
        /// </summary>
        private List<TaskList> source;

        public ItemReorder()
        {
            // Assigns the XAML-declared listBox field, so the ListBox property returns null if
            // read before this runs.
            InitializeComponent();
        }

        protected override string ExampleName
        {
            get
            {
                // A fixed identifier string for this example.
                return "DataBoundListBox.ItemReorder";
            }
        }

        protected override RadDataBoundListBox ListBox
        {
            get
            {
                return this.listBox;
            }
        }

        /// <summary>
        /// Builds a new list on every call; the order of the Add calls is the order the items start
        /// in.
        /// </summary>
        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            this.source = new List<TaskList>();

            // One variable is reused, but each new TaskList is a separate object, so later
            // assignments never change entries already added.
            TaskList task = new TaskList();
            task.ListTitle = "Grocery list";
            task.ListValue = "Milk • Tuna • Butter • Cheese • Eggs";
            // Accent colours are hex strings in a cycle of five, so the sixth item repeats the
            // first item's colour.
            task.TaskAccent = "#02A052";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Guest list";
            task.ListValue = "Anthony • Grace • Kelly • Kendra";
            task.TaskAccent = "#7312A3";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Travel in Europe";
            task.ListValue = "Check weather forecast for London and Paris";
            task.TaskAccent = "#E39B0D";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Books to read";
            task.ListValue = "Mobile first • Mindfire";
            task.TaskAccent = "#084A2A";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Movies to see";
            task.ListValue = "Inception • Intouchables • Avatar • 50-50";
            task.TaskAccent = "#971301";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Weekend TODO";
            task.ListValue = "Car repairs • Parents dinner • Movie night";
            task.TaskAccent = "#02A052";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Meeting on Monday";
            task.ListValue = "Discuss business priorities with the team";
            task.TaskAccent = "#7312A3";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Piano lesson";
            task.ListValue = "Take Jason to his piano lesson tomorrow";
            task.TaskAccent = "#E39B0D";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Calls";
            task.ListValue = "Monica • Car Service";
            task.TaskAccent = "#084A2A";
            this.source.Add(task);

            task = new TaskList();
            task.ListTitle = "Dad Anniversary";
            task.ListValue = "Think of a present for dad's anniversary";
            task.TaskAccent = "#971301";
            this.source.Add(task);

            // Returns the same list instance that is stored in the field.
            return this.source;
        }
    }
}
