/*
 * Shows contacts read from a text resource in a jump list, grouped by lowercase first letter and
 * sorted alphabetically. The group picker lists one entry per character of the alphabet string,
 * and tapping an entry navigates to the group with the same key. Contacts are loaded in the
 * constructor but bound only when the example is displayed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Resources;
using System.Windows.Resources;
using System.IO;
using Telerik.Windows.Data;

namespace Telerik.Examples.WP.JumpList
{
    public partial class PhoneBook : ListExampleBase
    {
        private string alphabet = "#abcdefghijklmnopqrstuvwxyz";
        private List<string> contacts;

        public PhoneBook()
        {
            InitializeComponent();
            this.jumpList.IsAsyncBalanceEnabled = false;

            List<string> groupMasks = new List<string>(32);
            // Each character becomes a one-letter string so picker items can be compared with
            // group keys, which are also strings.
            foreach (var item in alphabet)
            {
                groupMasks.Add(new string(item, 1));
            }

            jumpList.GroupPickerItemsSource = groupMasks;
            this.jumpList.GroupPickerItemTap += this.OnJumpList_GroupPickerItemTap;

            // For example, "Anna" gets the key "a", which matches the picker entry "a". No contact
            // is empty, because LoadContacts stops at the first empty line, so Substring(0, 1)
            // always has a character to take.
            GenericGroupDescriptor<string, string> groupDescriptor = new GenericGroupDescriptor<string, string>((contact) => contact.Substring(0, 1).ToLower());
            this.jumpList.GroupDescriptors.Add(groupDescriptor);

            GenericSortDescriptor<string, string> sortDescriptor = new GenericSortDescriptor<string, string>(contact => contact);
            this.jumpList.SortDescriptors.Add(sortDescriptor);

            this.contacts = this.LoadContacts();
        }

        protected override void OnDisplayed()
        {
            this.jumpList.ItemsSource = this.contacts;
            // A check box in the indeterminate state (null) counts as checked.
            this.jumpList.IsStickyHeaderEnabled = this.chkToggleStickyHeader.IsChecked ?? true;
        }


        protected override RadDataBoundListBox ListBox
        {
            get { return this.jumpList; }
        }

        protected override string ExampleName
        {
            get { return "JumpList.PhoneBook"; }
        }

        /// <summary>
        /// A picker entry with no matching group, such as a letter that no contact starts with,
        /// leaves DataItemToNavigate unset.
        /// </summary>
        private void OnJumpList_GroupPickerItemTap(object sender, GroupPickerItemTapEventArgs e)
        {
            var groups = this.jumpList.Groups;

            foreach (DataGroup group in groups)
            {
                if (object.Equals(e.DataItem, group.Key))
                {
                    e.DataItemToNavigate = group;
                    return;
                }
            }
        }

        private List<string> LoadContacts()
        {
            var result = new List<string>(128);
            var stream = Application.GetResourceStream(new Uri("Data/Contacts.txt", UriKind.RelativeOrAbsolute));
            using (StreamReader reader = new StreamReader(stream.Stream))
            {
                string line = string.Empty;
                // Reading ends at the end of the stream or at the first empty line, and any lines
                // after that are skipped.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    result.Add(line);
                }
            }
            return result;
        }

        private void chkToggleStickyHeader_Checked(object sender, RoutedEventArgs e)
        {
            this.jumpList.IsStickyHeaderEnabled = true;
        }

        private void chkToggleStickyHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            this.jumpList.IsStickyHeaderEnabled = false;
        }
    }
}
