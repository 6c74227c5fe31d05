/*
 * Lets the user move buttons inside a RadDockPanel. Clicking a button remembers it, shows its
 * current Dock in the picker and expands the picker. Choosing a Dock in the picker applies it to
 * that button and relabels the button. Picker changes before any button has been clicked do
 * nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Telerik.QSF.WP;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.DockPanel
{
    public partial class FirstLook : UserControl
    {
        private Button lastTappedButton;
        
        public FirstLook()
        {
            InitializeComponent();
            PrepareListPicker();
        }

        private void PrepareListPicker()
        {
            // The picker offers only these four Dock values, in this order.
            List<Dock> dockTypes = new List<Dock>();
            dockTypes.Add(Dock.Left);
            dockTypes.Add(Dock.Top);
            dockTypes.Add(Dock.Right);
            dockTypes.Add(Dock.Bottom);
            this.dockTypesPicker.ItemsSource = dockTypes;
            this.dockTypesPicker.SelectionChanged += this.OnDockTypesPicker_SelectionChanged;
        }

        private void OnDockTypesPicker_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Null until the first Button_Click, so a selection made before any button is clicked
            // has no target and is ignored.
            if (this.lastTappedButton == null)
            {
                return;
            }

            this.lastTappedButton.SetValue(RadDockPanel.DockProperty, this.dockTypesPicker.SelectedItem);
            // The label is the button's Tag followed by the dock name, e.g. Tag "Button 1" with
            // Dock.Top gives "Button 1 Top".
            this.lastTappedButton.Content = this.lastTappedButton.Tag.ToString() + " " + this.dockTypesPicker.SelectedItem.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.lastTappedButton = sender as Button;
            // The button is stored first, so any SelectionChanged raised by setting SelectedItem
            // here applies to this same button.
            this.dockTypesPicker.SelectedItem = RadDockPanel.GetDock(this.lastTappedButton);
            this.dockTypesPicker.IsExpanded = true;           
        }
    }
}
