/*
 * Base for context-menu mail commands on a RadDataBoundListBox. It finds the list item from the
 * command parameter and is enabled only when that item holds an Email. On execution it waits for
 * the list box's context menu to close, then shows a message box with the command's Name and the
 * email's subject. Derived classes supply only Name.
 */
namespace Telerik.Examples.WP.ContextMenu
{
    using System;
    using System.Windows;
    using Telerik.Windows.Controls;
    using System.Windows.Input;
    using System.Threading;
    using Telerik.Examples.WP.DataBoundListBox;

    public abstract class MailCommandBase : ICommand
    {
        private EventHandler canExecuteChanged;
        
        /// <summary>
        /// Forms the start of the message text, so a Name of X shows "X executed".
        /// </summary>
        protected abstract string Name { get; }

        public bool CanExecute(object parameter)
        {
            if (parameter == null)
            {
                return false;
            }

            // A null parameter was already rejected, and a parameter with no enclosing list item
            // also disables the command.
            RadDataBoundListBoxItem item = this.GetItem(parameter);
            return item != null && item.Content is Email;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Lock-free add: take the current delegate, combine it with the new one, and
                // publish only if the field is unchanged; otherwise retry with the newer value so
                // concurrent subscriptions are not lost.
                EventHandler originalValue = this.canExecuteChanged;
                EventHandler computedValue;

                do
                {
                    computedValue = originalValue;
                    EventHandler newValue = (EventHandler)Delegate.Combine(computedValue, value);
                    originalValue = Interlocked.CompareExchange(ref this.canExecuteChanged, newValue, computedValue);
                }
                while (originalValue != computedValue);
            }

            remove
            {
                // Same compare-and-retry loop as add, removing instead of combining.
                EventHandler originalValue = this.canExecuteChanged;
                EventHandler computedValue;

                do
                {
                    computedValue = originalValue;
                    EventHandler newValue = (EventHandler)Delegate.Remove(computedValue, value);
                    originalValue = Interlocked.CompareExchange(ref this.canExecuteChanged, newValue, computedValue);
                }
                while (originalValue != computedValue);
            }
        }

        public void Execute(object parameter)
        {
            RadDataBoundListBox listbox = ElementTreeHelper.FindVisualAncestor<RadDataBoundListBox>(parameter as DependencyObject);
            RadContextMenu menu = RadContextMenu.GetContextMenu(listbox);
            RadDataBoundListBoxItem item = this.GetItem(parameter);

            this.ScheduleNotification(menu, item);
        }
        
        private void ScheduleNotification(RadContextMenu menu, RadDataBoundListBoxItem item)
        {
            EventHandler closedHandler = null;
            // Declared as null first so the lambda can refer to itself and unsubscribe after one
            // run, keeping repeated executions from stacking handlers on the menu.
            closedHandler = (sender, args) =>
            {
                RadMessageBox.Show(Name + " executed", MessageBoxButtons.OK, "Email subject: " + (item.Content as Email).Subject);
                menu.Closed -= closedHandler;
            };

            menu.Closed += closedHandler;
        }

        private RadDataBoundListBoxItem GetItem(object parameter)
        {
            // The parameter may be the item itself or an element inside it, so a visual-ancestor
            // search is the fallback.
            RadDataBoundListBoxItem     item = parameter as RadDataBoundListBoxItem;
            if (item == null)
            {
                item = ElementTreeHelper.FindVisualAncestor<RadDataBoundListBoxItem>(parameter as DependencyObject);
            }
            return item;
        }
    }
}
