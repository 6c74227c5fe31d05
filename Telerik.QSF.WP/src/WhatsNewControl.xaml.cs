/*
 * Builds a two-row tile grid from MainViewModel.Instance: a BrowseAllControlsButton in the first
 * cell, then one WhatsInItem per hot example and per online resource. Items fill the grid column
 * by column, top row first, then bottom row. On Loaded the grid becomes the current page's tile
 * animation container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;


namespace Telerik.QSF.WP
{
    public partial class WhatsNewControl : UserControl
    {
        public WhatsNewControl()
        {
            this.InitializeComponent();
            this.BindItems();
            this.Loaded += new RoutedEventHandler(WhatsNewControl_Loaded);
        }

        void WhatsNewControl_Loaded(object sender, RoutedEventArgs e)
        {
            MainViewModel.Instance.CurrentPage.SetValue(Telerik.Windows.Controls.RadTileAnimation.ContainerToAnimateProperty, this.uniformGrid);
        }

        private void PrepareBrowseAllControlsButton()
        {
            BrowseAllControlsButton button = new BrowseAllControlsButton();
            button.Margin = new Thickness(0);
            
            button.SetValue(Grid.RowProperty, 0);
            button.SetValue(Grid.ColumnProperty, 0);
            this.uniformGrid.Children.Add(button);
        }

        private void InitializeGridDimensions(int itemsCount)
        {
            int rowsCount = 2;
            // The column count is n/2 rounded up: for n = 5, 5/2 + 5%2 = 2 + 1 = 3 columns, and
            // for n = 4 it is 2.
            int columnsCount = (itemsCount) / rowsCount + (itemsCount) % rowsCount;

            for (int i = 0; i < rowsCount; i++)
            {
                RowDefinition definition = new RowDefinition();
                definition.Height = new GridLength();

                this.uniformGrid.RowDefinitions.Add(definition);
            }

            for (int i = 0; i < columnsCount; i++)
            {
                ColumnDefinition definition = new ColumnDefinition();
                definition.Width = new GridLength();

                this.uniformGrid.ColumnDefinitions.Add(definition);
            }

        }

        private void BindItems()
        {
            int hotExamples = MainViewModel.Instance.HotExamples.Count;
            int onlineResources = MainViewModel.Instance.OnlineResources.Count;

            // The extra 1 reserves the cell taken by the browse-all button at position 0.
            this.InitializeGridDimensions(hotExamples + onlineResources + 1);

            this.PrepareBrowseAllControlsButton();

            // Position 0 belongs to the button. Position p goes to row p % 2 and column p / 2, so
            // positions 1, 2 and 3 land at (1,0), (0,1) and (1,1).
            int row = 1;
            WhatsInItem item;

            foreach (WhatsInViewModel model in MainViewModel.Instance.HotExamples)
            {
                item = new WhatsInItem();
                item.Attach(model);
                this.uniformGrid.Children.Add(item);

                item.SetValue(Grid.RowProperty, row % 2);
                item.SetValue(Grid.ColumnProperty, row / 2);

                row++;
            }

            // Online resources continue the same position counter after the hot examples, so they
            // follow in the same column-by-column order.
            foreach (OnlineResourceViewModel model in MainViewModel.Instance.OnlineResources)
            {
                item = new WhatsInItem();
                item.Attach(model);
                this.uniformGrid.Children.Add(item);

                item.SetValue(Grid.RowProperty, row % 2);
                item.SetValue(Grid.ColumnProperty, row / 2);

                row++;
            }

        }
    }
}
