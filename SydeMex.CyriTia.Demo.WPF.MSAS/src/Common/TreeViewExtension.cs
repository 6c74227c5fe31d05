/*
 * Selects a given data item in a TreeView by searching depth-first through the item containers WPF
 * has already generated, then focuses and selects the first TreeViewItem built for that item.
 */
using System.Windows.Controls;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    public static class TreeViewExtension
    {
        public static bool SetSelectedItem(this TreeView treeView, object item)
        {
            return SetSelected(treeView, item);
        }

        /// <summary>
        /// Returns false on null input or when nothing matches. ContainerFromItem yields null for
        /// containers not yet generated, as in collapsed branches, so the children of those
        /// branches are not searched.
        /// </summary>
        private static bool SetSelected(ItemsControl parent, object child)
        {
            if (parent == null || child == null)
                return false;

            TreeViewItem tree = parent.ItemContainerGenerator.
                ContainerFromItem(child) as TreeViewItem;

            if (tree != null)
            {
                tree.Focus();
                // The assignment's value is true, so a match always reports success.
                return tree.IsSelected = true;
            }
            else if (parent.Items.Count > 0)
            {
                foreach (object item in parent.Items)
                {
                    ItemsControl control =
                        parent.ItemContainerGenerator.
                        ContainerFromItem(item) as ItemsControl;

                    if (SetSelected(control, child))
                        return true;
                }
            }

            return false;
        }
    }
}
