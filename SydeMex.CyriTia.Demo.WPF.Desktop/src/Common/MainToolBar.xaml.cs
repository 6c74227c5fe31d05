/*
 * Code-behind for the demo's main menu bar: it builds the Demo and Export menus on load and routes
 * their commands to whichever grid is held in Current. MainWindowContent sets Current on every tab
 * switch, and the setter enables or disables the grid-dependent menus to match. Most commands
 * check Current for null before acting. Print, preview and file export go through one shared
 * TOLAPExport whose Grid is pointed at Current just before each call, while open and save call the
 * grid directly. The layout items only raise LayoutChanged for the host to handle.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common {
    
    
    public partial class MainToolBar : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Grid the commands act on; null while no example tab is selected. It is written only
        /// through the Current setter, so menu enablement stays in step with it.
        /// </summary>
        private SydeMex.CyriTia.WPF.TOLAPGridGeneric current;
        
        /// <summary>
        /// Shared export helper; its Grid is reassigned to Current right before each print,
        /// preview, export or settings call, so every call acts on the grid selected at that
        /// moment.
        /// </summary>
        private SydeMex.CyriTia.WPF.TOLAPExport export = new SydeMex.CyriTia.WPF.TOLAPExport();
        
        /// <summary>
        /// Menu items created in code rather than XAML; BuildDemoMenu places them into the Demo
        /// menu.
        /// </summary>
        private System.Windows.Controls.MenuItem mnPrint;
        
        private System.Windows.Controls.MenuItem mnPreview;
        
        private System.Windows.Controls.MenuItem mnExit;
        
        private System.Windows.Controls.MenuItem mnOpen;
        
        private System.Windows.Controls.MenuItem mnSave;
        
        /// <summary>
        /// Children of mnSave, one for each TStreamContent choice: pivot, cube data, or all.
        /// </summary>
        private System.Windows.Controls.MenuItem mnSavePivot;
        
        private System.Windows.Controls.MenuItem mnSaveCube;
        
        private System.Windows.Controls.MenuItem mnSaveAll;
        
        /// <summary>
        /// Items are created at once, so the Current setter can enable them even before Loaded;
        /// they are added to the XAML menus later, in MainToolBar_Loaded.
        /// </summary>
        public MainToolBar() {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(MainToolBar_Loaded);
            InitMenuItems();
        }
        
        public SydeMex.CyriTia.WPF.TOLAPGridGeneric Current {
            get {
                return current;
            }
            set {
                // Enablement is updated before the field is stored; a null grid disables print,
                // preview, export, view, open and save together.
                SetMenuItemsEnabled(value != null);
                current = value;
            }
        }
        
        private void MainToolBar_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            BuildDemoMenu();
            BuildExportMenu();
        }
        
        private void InitMenuItems() {
            mnPrint = new System.Windows.Controls.MenuItem{Header = "Print ..."};
            mnPrint.Click += mnPrint_Click;
            mnPreview = new System.Windows.Controls.MenuItem{Header = "Preview ..."};
            mnPreview.Click += mnPreview_Click;
            mnExit = new System.Windows.Controls.MenuItem{Header = "Exit"};
            mnExit.Click += mnExit_Click;

            InitMenuItemsExt();
        }
        
        private void BuildExportMenu() {
            // Clearing first keeps a repeated Loaded from duplicating the export entries.
            mnExport.Items.Clear();
            // One entry for each known conversion type; MenuItem_SubmenuOpened later disables
            // those that the current grid does not allow.
            foreach (var convertType in SydeMex.CyriTia.WPF.TConvertType.AllTypes)
            {
                AddExportItem(convertType);
            }
            mnExport.Items.Add(new System.Windows.Controls.Separator());
            var newItem = new System.Windows.Controls.MenuItem();
            newItem.Header = "Export settings";
            // Uses the export object of Current itself, not the shared export field.
            newItem.Click += (sender1, e1) => {
                Current.OLAPExport.ShowSettings();
            };
            mnExport.Items.Add(newItem);
        }
        
        private void SetMenuItemsEnabled(bool enabled) {
            mnPrint.IsEnabled = enabled;
            mnPreview.IsEnabled = enabled;
            mnExport.IsEnabled = enabled;
            mnView.IsEnabled = enabled;
            SetMenuItemsEnabledExt(enabled);
        }
        
        private void AddExportItem(SydeMex.CyriTia.WPF.TConvertType AConvertType) {
            var item = new System.Windows.Controls.MenuItem();
            item.Icon = GetImage(AConvertType.Image);
            item.Header = AConvertType.ToString();
            // The Tag lets MenuItem_SubmenuOpened map the item back to its conversion type;
            // separators and the settings item have no Tag and are skipped there.
            item.Tag = AConvertType;
            
            // Captured by the click handler, so each item exports with its own type.
            var localAConvertType = AConvertType;
            item.Click += (sender, args) => ExportTo(localAConvertType);
            mnExport.Items.Add(item);
        }
        
        internal static System.Windows.Controls.Image GetImage(System.Windows.Media.ImageSource AImageSource) {
            var img = AImageSource;
            var result = new System.Windows.Controls.Image { Source = img };
            return result;
        }
        
        /// <summary>
        /// Rewinds the stream so that freshly written data decodes from its start; Freeze makes the
        /// bitmap read-only and usable from other threads.
        /// </summary>
        internal static System.Windows.Media.Imaging.BitmapImage ConvertTo(System.IO.Stream AByteStream) {
            AByteStream.Position = 0;
            var bi = new System.Windows.Media.Imaging.BitmapImage();
            bi.BeginInit();
            bi.StreamSource = AByteStream;
            bi.EndInit();
            bi.Freeze();
            return bi;
        }
        
        /// <summary>
        /// Bridges a System.Drawing image into WPF by writing it as PNG into memory and decoding
        /// that through ConvertTo.
        /// </summary>
        private System.Windows.Controls.Image ConvertToImage(System.Drawing.Image AImage) {
            var restore = new System.IO.MemoryStream();
            AImage.Save(restore, System.Drawing.Imaging.ImageFormat.Png);
            restore.Position = 0;
            var imgSrc = ConvertTo(restore);
            var result = new System.Windows.Controls.Image { Source = imgSrc };
            return result;
        }
        
        private void mnExit_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Application.Current.MainWindow.Close();
        }
        
        /// <summary>
        /// The dialog is configured before the Current check; for example, a type named CSV with
        /// extension csv gives the filter "CSV files(*.csv)|*.csv".
        /// </summary>
        private void ExportTo(SydeMex.CyriTia.WPF.TConvertType AConvertType) {
            try
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.DefaultExt = AConvertType.Extention;
                saveFileDialog.Title = string.Format("Export to {0} file", AConvertType);
                saveFileDialog.Filter = string.Format("{0} files(*.{1})|*.{1}", AConvertType, AConvertType.Extention);
                if (Current == null)
                    return;
                var showDialogResult = saveFileDialog.ShowDialog();
                // Cancel (false) stops here; a true or null result continues to the export.
                if (showDialogResult != null && (!showDialogResult.Value))
                    return;

                export.Grid = Current;
                export.ExportTo(saveFileDialog.FileName, AConvertType);
            }
            catch (System.Exception e)
            {
                // A failure from the dialog or the export is shown in a message box instead of
                // escaping the click handler.
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        
        private void mnPrint_Click(object sender, System.Windows.RoutedEventArgs e) {
            if(Current == null) return;
            export.Grid = Current;
            export.Print();
        }
        
        private void mnPreview_Click(object sender, System.Windows.RoutedEventArgs e) {
            if(Current == null) return;
            export.Grid = Current;
            export.Preview();
        }
        
        private void mnExportSettings_Click(object sender, System.Windows.RoutedEventArgs e) {
            if(Current == null) return;
            export.Grid = Current;
            export.ShowSettings();
        }
        
        /// <summary>
        /// Runs as the Export submenu opens, so enablement reflects the grid that is current at
        /// that moment; with no grid, the items keep their previous state.
        /// </summary>
        private void MenuItem_SubmenuOpened(object sender, System.Windows.RoutedEventArgs e) {
            if(Current == null) return;
            foreach (System.Windows.Controls.Control control in mnExport.Items) {
                var convertType = control.Tag as SydeMex.CyriTia.WPF.TConvertType;
                if (convertType != null)
                    control.IsEnabled = Current.AllowedConvertType.Contains(convertType);
            }
        }
        
        /// <summary>
        /// Raises LayoutChanged only when there is a subscriber; MainWindowContent subscribes on
        /// load and applies the mode to the selected example tab.
        /// </summary>
        private void OnLayoutChanged(LayoutMode value) {
            if (LayoutChanged != null) LayoutChanged(this, new LayoutChangedEventArgs(value));
        }
        
        private void mnExampleOnly_Click(object sender, System.Windows.RoutedEventArgs e) {
            OnLayoutChanged(LayoutMode.ExampleOnly);
        }
        
        private void mnDescriptionOnly_Click(object sender, System.Windows.RoutedEventArgs e) {
            OnLayoutChanged(LayoutMode.DescriptionOnly);
        }
        
        private void mnHorizontalSplit_Click(object sender, System.Windows.RoutedEventArgs e) {
            OnLayoutChanged(LayoutMode.HorizontalSplit);
        }
        
        private void mnVerticalSplit_Click(object sender, System.Windows.RoutedEventArgs e) {
            OnLayoutChanged(LayoutMode.VerticalSplit);
        }
        
        private void mnAbout_Click(object sender, System.Windows.RoutedEventArgs e) {
            // AppTitle and WebSite are read from the application resources and cast to string.
            string demoTitle = (string)System.Windows.Application.Current.Resources["AppTitle"];
            // Shown modally and owned by the main window, so it stays above that window.
            new AboutWindow(typeof(SydeMex.CyriTia.WPF.TOLAPGridGeneric), demoTitle)
            {
                Owner = System.Windows.Application.Current.MainWindow
            }.ShowDialog();
        }
        
        private void mnWebSite_Click(object sender, System.Windows.RoutedEventArgs e) {
            string webSiteUrl = (string)System.Windows.Application.Current.Resources["WebSite"];
            System.Diagnostics.Process.Start(webSiteUrl);
        }
        
        private void InitMenuItemsExt() {
            mnOpen = new System.Windows.Controls.MenuItem{ Header = "Open ..." };
            mnOpen.Click += mnOpen_Click;

            mnSavePivot = new System.Windows.Controls.MenuItem { Header = "Pivot ..." };
            mnSavePivot.Click += mnSavePivot_Click;
            mnSaveCube = new System.Windows.Controls.MenuItem { Header = "Cube data ..." };
            mnSaveCube.Click += mnSaveCube_Click;
            mnSaveAll = new System.Windows.Controls.MenuItem { Header = "All ..." };
            mnSaveAll.Click += mnSaveAll_Click;
            mnSave = new System.Windows.Controls.MenuItem { Header = "Save" };
            mnSave.Items.Add(mnSavePivot);
            mnSave.Items.Add(mnSaveCube);
            mnSave.Items.Add(mnSaveAll);
        }
        
        /// <summary>
        /// Open and Save follow the same enablement as the other grid-dependent items.
        /// </summary>
        private void SetMenuItemsEnabledExt(bool enabled) {
            mnOpen.IsEnabled = enabled;
            mnSave.IsEnabled = enabled;
        }
        
        /// <summary>
        /// This order defines the Demo menu: Open, the Save submenu, a separator, Print, Preview, a
        /// separator, Exit.
        /// </summary>
        private void BuildDemoMenu() {
            mnDemo.Items.Add(mnOpen);
            mnDemo.Items.Add(mnSave);

            mnDemo.Items.Add(new System.Windows.Controls.Separator());
            mnDemo.Items.Add(mnPrint);
            mnDemo.Items.Add(mnPreview);
            mnDemo.Items.Add(new System.Windows.Controls.Separator());
            mnDemo.Items.Add(mnExit);
        }
        
        /// <summary>
        /// Shared by the three Save items; the chosen TStreamContent decides what is written, and
        /// its enum name appears in the title, for example "Save data scCube".
        /// </summary>
        private void SaveFileDialog(SydeMex.CyriTia.WPF.Common.TStreamContent tStreamContent) {
            if (Current == null)
                return;
                    
            var dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "rsdata";
            dlg.Title = "Save data " + tStreamContent;
            dlg.Filter = "Radar data files(*.rsdata)|*.rsdata";

            var result = dlg.ShowDialog();
            // Writes only when the user confirmed the dialog.
            if (result.GetValueOrDefault() && result != null)
                Current.SaveUncompressed(dlg.FileName, tStreamContent);
        }
        
        private void mnSavePivot_Click(object sender, System.Windows.RoutedEventArgs e) {
            SaveFileDialog(SydeMex.CyriTia.WPF.Common.TStreamContent.scPivot);
        }
        
        private void mnSaveCube_Click(object sender, System.Windows.RoutedEventArgs e) {
            SaveFileDialog(SydeMex.CyriTia.WPF.Common.TStreamContent.scCube);
        }
        
        private void mnSaveAll_Click(object sender, System.Windows.RoutedEventArgs e) {
            SaveFileDialog(SydeMex.CyriTia.WPF.Common.TStreamContent.scAll);
        }
        
        /// <summary>
        /// Loads a chosen .rsdata file into the current grid after the user confirms the dialog.
        /// </summary>
        private void mnOpen_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (Current == null)
                return;
            
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = "rsdata";
            dlg.Title = "Open data";
            dlg.Filter = "Radar data files(*.rsdata)|*.rsdata";

            var result = dlg.ShowDialog();
            if (result.GetValueOrDefault() && result != null)
                Current.Load(dlg.FileName);
        }
        
        /// <summary>
        /// Raised by the four layout menu items with the chosen LayoutMode.
        /// </summary>
        internal event System.EventHandler<LayoutChangedEventArgs> LayoutChanged;
    }
}
