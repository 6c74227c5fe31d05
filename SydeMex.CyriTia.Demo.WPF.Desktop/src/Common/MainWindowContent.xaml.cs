/*
 * Hosts the demo's main area, made up of an example tree, a tab control of opened examples and the
 * toolbar, and serves as the IView that examples are shown through. Selecting a tree node runs its
 * IOperation, and ShowExample opens one tab for each example. Switching tabs selects the matching
 * tree node, updates the window title and hands the tab's grid to the toolbar. Selection made from
 * code detaches the tree handler first, so it does not run the node's operation again.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    
    
    public partial class MainWindowContent : System.Windows.Controls.UserControl, IView {
        
        /// <summary>
        /// Window title as it was at construction; example names are appended to it.
        /// </summary>
        private readonly string titleBase;
        
        private readonly Window mainWindow;
        
        /// <summary>
        /// First tree node; it is selected whenever a non-example tab, such as the start page, is
        /// shown.
        /// </summary>
        private TreeNode defaultNode;
        
        /// <summary>
        /// Builds the example tree; the hosting window sets it to its own program's Helper.BuildTreeItems.
        /// </summary>
        internal System.Func<IView, System.Collections.Generic.IList<TreeNode>> TreeItemsBuilder { get; set; }
        
        /// <summary>
        /// Reads MainWindow immediately, so that window must already exist when this control is
        /// created.
        /// </summary>
        public MainWindowContent() {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(MainWindowContent_Loaded);
            mainWindow = System.Windows.Application.Current.MainWindow;
            titleBase = mainWindow.Title;
        }
        
        private void MainWindowContent_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // TreeItemsBuilder must be assigned before load and must return at least one node,
            // since index 0 is read unconditionally.
            var treeItems = TreeItemsBuilder(this);
            defaultNode = treeItems[0];
            exampleTree.ItemsSource = treeItems;
            CreateStartPageTab();
            mainToolBar.LayoutChanged += mainToolBar_LayoutChanged;
        }
        
        private void mainToolBar_LayoutChanged(object sender, LayoutChangedEventArgs e) {
            ExampleTabItem exampleLayout = tabControl.SelectedItem as ExampleTabItem;
            if (exampleLayout != null)
                exampleLayout.SetLayoutMode(e.LayoutMode);
        }
        
        private void CreateStartPageTab() {
            var tab = new StartPageTabItem();
            tabControl.Items.Add(tab);
            tabControl.SelectedItem = tab;
        }
        
        private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            var control = (System.Windows.Controls.TabControl)sender;
            var selectedTab = control.SelectedItem as System.Windows.Controls.TabItem;
            if (selectedTab == null)
                return;

            // An example tab drives the tree, the title and the toolbar; any other tab resets all
            // three.
            if (selectedTab is ExampleTabItem exampleTab) {
                SilentSelectTreeItem(exampleTab.ExampleNode);
                SetWindowTitle(exampleTab.ExampleNode.DisplayName);
                mainToolBar.Current = exampleTab.GridGeneric;
            } else {
                SilentSelectTreeItem(defaultNode);
                SetWindowTitle();
                mainToolBar.Current = null;
            }
        }
        
        private void SilentSelectTreeItem(TreeNode node) {
            lock (this){
                // Detaching first stops the selection made from code from executing the node's
                // operation again.
                exampleTree.SelectedItemChanged -= exampleTree_SelectedItemChanged;
                TreeViewExtension.SetSelectedItem(exampleTree, node);
                exampleTree.SelectedItemChanged += exampleTree_SelectedItemChanged;
            }
        }
        
        private void exampleTree_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e) {
            var tree = (TreeView)sender;
            var operation = tree.SelectedItem as IOperation;
            // Deferred at Background priority, so the operation runs after the selection change
            // has finished processing.
            if (operation != null)
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Threading.ThreadStart(() => operation.Execute()));
        }
        
        private void closeTab(object sender, RoutedEventArgs e) 
        {
            var tabControl = sender as CloseableTabItem;
            if(tabControl != null)
            {
                // The tab leaves the control before its example is cleared.
                RemoveFromTabs(tabControl);
                if(tabControl is ExampleTabItem)
                    ((ExampleTabItem)tabControl).ClearExample();
            }
        }
        
        private void RemoveFromTabs(CloseableTabItem tab) {
            tab.CloseTab -= closeTab;
            tabControl.Items.Remove(tab);
        }

        void IView.ShowExample(Example example) {
            // Keeps at most one tab for each example: an existing tab for the same example is
            // dropped before the new one is added.
            FindAndRemoveSameTab(example);
            var tab = new ExampleTabItem(example);
            tab.CloseTab += closeTab;
            tabControl.Items.Add(tab);
            tabControl.SelectedItem = tab;
        }

        private void FindAndRemoveSameTab(Example example) {
            foreach (CloseableTabItem exampleTab in tabControl.Items) {
                var exampleTabItem = exampleTab as ExampleTabItem;
                if(exampleTabItem != null && exampleTabItem.HasExample(example))
                {
                    RemoveFromTabs(exampleTabItem);
                    // Stopping at the first match also avoids enumerating Items after it was
                    // changed, which would throw.
                    break;
                }
            }
        }
        
        public void BeginLongProcessing() {
            this.Cursor = System.Windows.Input.Cursors.Wait;
        }
        
        public void EndLongProcessing() {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }
        
        /// <summary>
        /// For example, a base "Demo" with "Chart" gives "Demo - Chart"; a null or empty value
        /// restores the base title.
        /// </summary>
        private void SetWindowTitle(string extended = "") {
            if (string.IsNullOrEmpty(extended))
            {
                mainWindow.Title = titleBase;
            }
            else
            {
                mainWindow.Title = titleBase + " - " + extended;
            }
        }
    }
}
