/*
 * Builds and drives the demo's main menu for whichever grid is assigned to Current. The
 * constructor creates the Print, Preview and Exit items. The Loaded handler then places them in
 * the Demo menu and fills the Export menu with one entry per TConvertType plus a settings entry.
 * Assigning Current enables or disables the menus that need a grid, and each print, preview or
 * export action first points the shared TOLAPExport at Current. Layout menu clicks reach listeners
 * through the LayoutChanged event.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SydeMex.CyriTia.WPF;
using Microsoft.Win32;
using System.IO;
using System.Drawing.Imaging;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// Interaction logic for MainToolBar.xaml
    /// </summary>
    public partial class MainToolBar : UserControl
    {
        /// <summary>
        /// The grid that print, preview and export act on; null means no grid is open, and the
        /// setter keeps the menus' enabled state in step with it.
        /// </summary>
        private TOLAPGridGeneric current;
        /// <summary>
        /// One exporter shared by the print, preview and file-export actions; each resets its Grid
        /// to Current just before use, so it never works on a grid that has since been replaced.
        /// </summary>
        private TOLAPExport export = new TOLAPExport();
        private MenuItem mnPrint;
        private MenuItem mnPreview;
        private MenuItem mnExit;

        public MainToolBar()
        {
            InitializeComponent();
            // Only filling the menus waits for Loaded; the item objects are created right below,
            // so Current can be set before the control is loaded.
            Loaded += new RoutedEventHandler(MainToolBar_Loaded);
            InitMenuItems();
        }

        /// <summary>
        /// Setting null disables Print, Preview, Export and View. The setter relies on
        /// InitMenuItems having run in the constructor, since it touches the item fields.
        /// </summary>
        public TOLAPGridGeneric Current
        {
            get { return current; }
            set
            {
                SetMenuItemsEnabled(value != null);
                current = value;
            }
        }

        void MainToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            BuildDemoMenu();
            BuildExportMenu();
        }

        void InitMenuItems()
        {
            mnPrint = new MenuItem() { Header = "Print ..." };
            mnPrint.Click += new RoutedEventHandler(mnPrint_Click);
            
            mnPreview = new MenuItem() { Header = "Preview ..." };
            mnPreview.Click += new RoutedEventHandler(mnPreview_Click);

            mnExit = new MenuItem() { Header = "Exit" };
            mnExit.Click += new RoutedEventHandler(mnExit_Click);

            // Runs after the three items exist, so anything it does can use them.
            InitMenuItemsExt();
        }       

        void BuildExportMenu()
        {
            // Cleared first so a repeated Loaded rebuilds the list instead of duplicating entries.
            mnExport.Items.Clear();
            // One item per convert type, in the order AllTypes yields them; each keeps its type in
            // Tag for MenuItem_SubmenuOpened.
            foreach (var type in TConvertType.AllTypes)
                AddExportItem(type);            
            
            mnExport.Items.Add(new Separator());
            MenuItem exportSettings = new MenuItem();
            exportSettings.Header = "Export settings";
            // Unlike the other actions, this goes through the grid's own OLAPExport rather than
            // the shared exporter.
            exportSettings.Click += (sender, e) => { Current.OLAPExport.ShowSettings(); };
            mnExport.Items.Add(exportSettings);
        }

        void BuildDemoMenu()
        {
            // These are the items created in InitMenuItems, so an enabled state already set
            // through Current carries over once they are placed here.
            mnDemo.Items.Add(mnPrint);
            mnDemo.Items.Add(mnPreview);
            mnDemo.Items.Add(new Separator());
            mnDemo.Items.Add(mnExit);
        }

        private void SetMenuItemsEnabled(bool enabled)
        {
            mnPrint.IsEnabled = enabled;
            mnPreview.IsEnabled = enabled;
            // mnExport and mnView come from the XAML, so this works only after
            // InitializeComponent.
            mnExport.IsEnabled = enabled;
            mnView.IsEnabled = enabled;
            SetMenuItemsEnabledExt(enabled);
        }

        private void InitMenuItemsExt()
        {
            
        }

        private void SetMenuItemsEnabledExt(bool enabled)
        {
            
        }

        void AddExportItem(TConvertType AConvertType)
        {
            MenuItem item = new MenuItem();
            item.Icon = GetImage(AConvertType.Image);
            item.Header = AConvertType.ToString();
            item.Tag = AConvertType;
            // The lambda captures this item's type, so each entry exports to its own format.
            item.Click += (sender, e) => { ExportTo(AConvertType); };
            mnExport.Items.Add(item);
        }

        ///  <summary>
        ///  Wraps an image source into an Image UIElement
        ///  </summary>
        ///  <param name="AImageSource">The image source to show</param>
        ///  <returns>An UIElement to use inside a menu item or control</returns>
        internal static Image GetImage(ImageSource AImageSource)
        {            
            ImageSource icon = AImageSource;
            return new Image { Source = icon };
        }

        ///  <summary>
        ///  Reads a frozen bitmap image from a stream
        ///  </summary>
        ///  <param name="AByteStream">The stream holding the image data</param>
        ///  <returns>The loaded bitmap image</returns>
        internal static BitmapImage ConvertTo(Stream AByteStream)
        {
            // Rewound so the decoder reads from the start even if the caller has just written into
            // the stream.
            AByteStream.Position = 0;

            BitmapImage icon = new BitmapImage();
            icon.BeginInit();
            icon.StreamSource = AByteStream;
            icon.EndInit();
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            icon.Freeze();

            return icon;
        }

        private Image ConvertToImage(System.Drawing.Image AImage)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // Re-encoded as PNG into memory so that ConvertTo can decode a GDI+ image with WPF's
            // decoder.
            AImage.Save(ms, ImageFormat.Png);
            ms.Position = 0;

            ImageSource icon = ConvertTo(ms);
            return new Image { Source = icon };
        }

        void mnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Close();
        }

        void ExportTo(TConvertType AConvertType)
        {
            try
            {
                SaveFileDialog AFileDialog = new SaveFileDialog();
                AFileDialog.DefaultExt = AConvertType.Extention;
                AFileDialog.Title = String.Format("Export to {0} file", AConvertType.ToString());
                // Example: a type whose ToString is "CSV" and whose Extention is "csv" gives the
                // filter "CSV files(*.csv)|*.csv".
                AFileDialog.Filter = String.Format("{0} files(*.{1})|*.{1}", AConvertType.ToString(), AConvertType.Extention);
                // With no grid the method returns before the dialog is shown, so nothing is
                // written.
                if (Current == null) return;
                // ShowDialog returns false when the user cancels.
                if (AFileDialog.ShowDialog() == false) return;

                export.Grid = Current;
                export.ExportTo(AFileDialog.FileName, AConvertType);
            }
            catch (Exception e)
            {
                // Any failure from the dialog or the export is shown in a message box instead of
                // escaping the menu click.
                MessageBox.Show(e.Message);
            }
        }

        void mnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (Current == null)
                return;

            export.Grid = Current;
            export.Print();
        }

        void mnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (Current == null)
                return;

            export.Grid = Current;
            export.Preview();
        }

        void mnExportSettings_Click(object sender, RoutedEventArgs e)
        {
            if (Current == null)
                return;

            export.Grid = Current;
            export.ShowSettings();
        }

        /// <summary>
        /// Runs when the Export submenu opens and enables only the formats listed in the current
        /// grid's AllowedConvertType; with no grid the items keep their last state.
        /// </summary>
        void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (Current == null)
                return;

            foreach (Control item in mnExport.Items)
            {
                // The separator and the settings item carry no TConvertType tag, so they are left
                // as they are.
                var type = item.Tag as TConvertType;
                if (type != null)                
                    item.IsEnabled = Current.AllowedConvertType.Contains(type);
                
            }
        }

        internal event EventHandler<LayoutChangedEventArgs> LayoutChanged;

        /// <summary>
        /// Raises LayoutChanged with the chosen mode; the four layout click handlers below are its
        /// callers here.
        /// </summary>
        private void OnLayoutChanged(LayoutMode value)
        {
            if (LayoutChanged != null)
                LayoutChanged(this, new LayoutChangedEventArgs(value));
        }

        private void mnExampleOnly_Click(object sender, RoutedEventArgs e)
        {
            OnLayoutChanged(LayoutMode.ExampleOnly);
        }

        private void mnDescriptionOnly_Click(object sender, RoutedEventArgs e)
        {
            OnLayoutChanged(LayoutMode.DescriptionOnly);
        }

        private void mnHorizontalSplit_Click(object sender, RoutedEventArgs e)
        {
            OnLayoutChanged(LayoutMode.HorizontalSplit);
        }

        private void mnVerticalSplit_Click(object sender, RoutedEventArgs e)
        {
            OnLayoutChanged(LayoutMode.VerticalSplit);
        }

        private void mnAbout_Click(object sender, RoutedEventArgs e)
        {
            // The AppTitle resource is what gets passed to the about window as its site argument.
            string webSite = (string)Application.Current.Resources["AppTitle"];
            AboutWindow aboutWin = new AboutWindow(typeof(TOLAPGridGeneric), webSite);
            aboutWin.Owner = Application.Current.MainWindow;
            aboutWin.ShowDialog();
        }

        private void mnWebSite_Click(object sender, RoutedEventArgs e)
        {
            string webSite = (string)Application.Current.Resources["WebSite"];
            // Hands the WebSite resource string to the shell to open.
            System.Diagnostics.Process.Start(webSite);
        }
    }
}
