/*
 * Builds and drives the menus of a WPF report viewer window around a viewer control named viewer.
 * The constructor loads a theme and creates the XAML parts. It then labels them through
 * StiLocalization, fills the language submenu from the files in the localization directory, and
 * fills the Save and Send E-mail submenus from the registered export services. Most menu clicks
 * forward to one of the viewer's Invoke methods, while export items carry their StiExportService
 * in Tag and hand viewer.Report to it. The viewer's RefreshControlState event sets which items are
 * enabled and checked, and choosing a language stores the file name through StiSettings before the
 * menus are relabelled.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Wpf;
using Stimulsoft.Report.Viewer;
using Stimulsoft.Base;
using Stimulsoft.Base.Controls;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Services;
using Stimulsoft.Report.Controls;

namespace Viewer.Wpf
{
    /// <summary>
    /// Interaction logic for StiViewerWindow.xaml
    /// </summary>
    public partial class StiViewerWindow : Window
    {
        #region Methods.Event
        /// <summary>
        /// Closes the window directly; viewer_Close below does the same when the viewer control
        /// asks to close.
        /// </summary>
        private void miExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This handler and the ones after it, through miViewModeMultiplePages_Click, only forward
        /// to the matching viewer Invoke method and set nothing on the menu themselves; enabling
        /// and check marks are set in viewer_RefreshControlState.
        /// </summary>
        private void miOpen_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeReportOpen();
        }

        private void miPrint_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeReportPrint();
        }

        private void miSaveDocumentFile_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeReportSaveDocument();
        }

        private void miSendEMailDocumentFile_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeReportSendEMailDocument();
        }

        private void miPageAdd_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokePageNew();
        }

        private void miPageDelete_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokePageDelete();
        }

        private void miPageEdit_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokePageDesign();
        }

        private void miPageSize_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokePageSize();
        }

        private void miToolFind_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeToolFindSwitch();
        }

        private void miToolEditor_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeToolEditorSwitch();
        }

        private void miGoToPage_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokePageGoTo();
        }

        private void miBookmarks_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeBookmarksSwitch();
        }

        private void miThumbnails_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeThumbnailsSwitch();
        }

        /// <summary>
        /// The fixed zoom items pass the percentage as an integer, e.g. 200 for twice the page size
        /// and 10 for a tenth; viewer_RefreshControlState clears their check marks on every
        /// refresh, so none of them is ever shown as checked.
        /// </summary>
        private void miZoom200_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(200);
        }

        private void miZoom150_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(150);
        }

        private void miZoom100_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(100);
        }

        private void miZoom75_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(75);
        }

        private void miZoom50_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(50);
        }

        private void miZoom25_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(25);
        }

        private void miZoom10_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeSetZoom(10);
        }

        private void miDotMatrixMode_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeDotMatrixMode();
        }

        private void miFullScreen_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeFullScreen();
        }

        /// <summary>
        /// Unlike the fixed percentages, these three items get their check marks from the viewer's
        /// IsZoom...Checked flags in viewer_RefreshControlState.
        /// </summary>
        private void miZoomOnePage_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeZoomOnePage();
        }

        private void miZoomTwoPages_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeZoomTwoPages();
        }

        private void miZoomPageWidth_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeZoomPageWidth();
        }

        /// <summary>
        /// The three view-mode items act as a radio group: viewer_RefreshControlState checks the
        /// one matching viewer.PageViewMode and clears the others.
        /// </summary>
        private void miViewModeSinglePage_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeViewModeSinglePage();
        }

        private void miViewModeContinuesPages_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeViewModeContinuous();
        }

        private void miViewModeMultiplePages_Click(object sender, RoutedEventArgs e)
        {
            viewer.InvokeViewModeMultiplePages();
        }

        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            StiAboutWindow aboutWindow = new StiAboutWindow();
            // The owner is the window that StiWindowHelper finds from this one, and ShowDialog
            // blocks until the About window is closed.
            aboutWindow.Owner = StiWindowHelper.FindWindow(this);
            aboutWindow.ShowDialog();
        }

        /// <summary>
        /// UpdateLocalization, reached through SetLocalization, clears every language check mark.
        /// The clicked item is checked only afterwards, so it ends up as the only checked one. If
        /// the file is rejected, SetLocalization returns without clearing, and the item stays
        /// unchecked.
        /// </summary>
        private void OnSelectLanguageClick(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;

            // The Default item has no Tag, so a null file name reaches SetLocalization, which then
            // resets Localization to an empty string.
            SetLocalization(menuItem.Tag as string);
            var menuItemSelectLanguage = sender as MenuItem;
            // The null-coalescing turns the Default item's null Tag into an empty string, so
            // Default is checked exactly when Localization is empty after the call.
            menuItemSelectLanguage.IsChecked = StiLocalization.Localization == ((menuItem.Tag as string) ?? string.Empty);
            // Headers are relabelled here even when SetLocalization rejected the file and skipped
            // UpdateLocalization.
            Localize();
        }
        #endregion

        #region Methods.Event Viewer
        private void viewer_Close(object sender, RoutedEventArgs e)
        {
            // Raised by the viewer control itself; closes the whole window the same way the Exit
            // item does.
            Close();
        }

        internal void cmExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the StiExportService that BuildExportMenu attached to the clicked
                // item, and the third argument false is the value cmSendEMail_Click replaces with
                // true.
                var exportService = ((MenuItem)sender).Tag as StiExportService;
                exportService.Export(viewer.Report, null, false, StiGuiMode.Wpf);
            }
            catch (IOException exc)
            {
                // IO failures are only shown to the user, while any other exception is also
                // written to the log before it is shown.
                StiExceptionProvider.Show(exc);
            }
            catch (Exception exc)
            {
                // The fixed message line is written before the exception itself, so the log names
                // the failed operation first.
                StiLogService.Write(this.GetType(), "Export document...ERROR");
                StiLogService.Write(this.GetType(), exc);
                StiExceptionProvider.Show(exc);
            }
        }

        /// <summary>
        /// This has the same body as cmExport_Click, except that the exported file is also sent by
        /// e-mail.
        /// </summary>
        internal void cmSendEMail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var exportService = ((MenuItem)sender).Tag as StiExportService;
                exportService.Export(viewer.Report, null, true, StiGuiMode.Wpf);
            }
            catch (IOException exc)
            {
                StiExceptionProvider.Show(exc);
            }
            catch (Exception exc)
            {
                StiLogService.Write(this.GetType(), "Export document...ERROR");
                StiLogService.Write(this.GetType(), exc);
                StiExceptionProvider.Show(exc);
            }
        }

        private void viewer_RefreshControlState(object sender, EventArgs e)
        {
            // Runs on the viewer's RefreshControlState event and once from the constructor with a
            // null sender, and each time it recomputes the whole menu state from viewer.Report and
            // the viewer's flags.
            StiReport report = viewer.Report;
            // With no report, every item except Open is disabled and every check mark gated by
            // control_Enabled is cleared.
            bool control_Enabled = report != null;

            miPrint.IsEnabled = control_Enabled;
            // Open is the only item enabled whatever the report state.
            miOpen.IsEnabled = true;
            miSave.IsEnabled = control_Enabled;
            miSendEMail.IsEnabled = control_Enabled;

            miBookmarks.IsEnabled = control_Enabled;
            miThumbnails.IsEnabled = control_Enabled;
            miToolFind.IsEnabled = control_Enabled;
            miFullScreen.IsEnabled = control_Enabled;
            miZoomOnePage.IsEnabled = control_Enabled;
            miZoomTwoPages.IsEnabled = control_Enabled;
            miZoomPageWidth.IsEnabled = control_Enabled;
            miViewModeSinglePage.IsEnabled = control_Enabled;
            miViewModeContinuesPages.IsEnabled = control_Enabled;
            miViewModeMultiplePages.IsEnabled = control_Enabled;
            miDotMatrixMode.IsEnabled = control_Enabled;

            miGoToPage.IsEnabled = control_Enabled;
            miPageAdd.IsEnabled = control_Enabled;
            // The && short-circuits, so RenderedPages is read only when report is not null. Delete
            // needs at least two rendered pages: with 1 page it is disabled and with 2 it is
            // enabled, so the last page cannot be deleted; edit and size need just one.
            miPageDelete.IsEnabled = control_Enabled && (report.RenderedPages.Count > 1);
            miPageEdit.IsEnabled = control_Enabled && (report.RenderedPages.Count > 0);
            miPageSize.IsEnabled = control_Enabled && (report.RenderedPages.Count > 0);

            // The chained assignment gives all seven fixed zoom items the same enabled value.
            miZoom10.IsEnabled =
                miZoom25.IsEnabled =
                miZoom50.IsEnabled =
                miZoom75.IsEnabled =
                miZoom100.IsEnabled =
                miZoom150.IsEnabled =
                miZoom200.IsEnabled = control_Enabled;

            miZoomOnePage.IsEnabled = control_Enabled;
            miZoomPageWidth.IsEnabled = control_Enabled;
            miZoomTwoPages.IsEnabled = control_Enabled;

            miToolFind.IsChecked = control_Enabled && viewer.IsToolFindActivated;
            miZoomOnePage.IsChecked = control_Enabled && viewer.IsZoomOnePageChecked;
            miZoomTwoPages.IsChecked = control_Enabled && viewer.IsZoomTwoPagesChecked;
            miZoomPageWidth.IsChecked = control_Enabled && viewer.IsZoomPageWidthChecked;

            // The fixed zoom items are unchecked on every refresh whatever the current zoom; only
            // the three items above reflect viewer state.
            miZoom10.IsChecked =
                miZoom25.IsChecked =
                miZoom50.IsChecked =
                miZoom75.IsChecked =
                miZoom100.IsChecked =
                miZoom150.IsChecked =
                miZoom200.IsChecked = false;

            // The view-mode checks are not gated by control_Enabled, so the matching item can stay
            // checked while it is disabled because no report is loaded.
            miViewModeSinglePage.IsChecked = viewer.PageViewMode == StiPageViewMode.SinglePage;
            miViewModeContinuesPages.IsChecked = viewer.PageViewMode == StiPageViewMode.Continuous;
            miViewModeMultiplePages.IsChecked = viewer.PageViewMode == StiPageViewMode.MultiplePages;
        }
        #endregion

        #region Build Services
        private void BuildSelectLanguageMenuItem()
        {
            // Any exception inside this try ends the build with nothing reported, keeping only the
            // items added so far.
            try
            {
                // Clearing first lets the list be rebuilt from scratch, with Default always the
                // first item.
                this.miSelectUILanguage.Items.Clear();
                string name;
                string culture;
                string versionStr;

                var menuItemDefault = new MenuItem();
                menuItemDefault.Header = StiLocalization.Get("FormOptions", "Default");
                menuItemDefault.Click += new RoutedEventHandler(OnSelectLanguageClick);
                // Default is checked when no localization file is set, that is when Localization
                // is an empty string.
                menuItemDefault.IsChecked = StiLocalization.Localization == string.Empty;
                this.miSelectUILanguage.Items.Add(menuItemDefault);

                // Every file in the localization directory is probed; if the directory does not
                // exist, only the Default item remains.
                var dir = new DirectoryInfo(StiConfig.GetDirectoryLocalization());
                if (dir.Exists)
                {
                    var files = dir.GetFiles();

                    foreach (var file in files)
                    {
                        // GetParam reports a name, culture and version for the file; a file for
                        // which it yields a null or empty name gets no menu item.
                        StiLocalization.GetParam(file.FullName, out name, out culture, out versionStr);

                        if (name != null && name != "")
                        {
                            var menuItem = new MenuItem();
                            // The header shows the culture value, while Tag keeps the bare file
                            // name that SetLocalization receives and that Localization is compared
                            // with.
                            menuItem.Header = culture;
                            menuItem.Click += new RoutedEventHandler(OnSelectLanguageClick);
                            menuItem.IsChecked = file.Name == StiLocalization.Localization;
                            menuItem.Tag = file.Name;

                            this.miSelectUILanguage.Items.Add(menuItem);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches the UI language: a null or empty name resets to no localization file, and any
        /// other name is accepted only if GetParam finds a non-empty name for it; otherwise nothing
        /// changes.
        /// </summary>
        public void SetLocalization(string localizationFile)
        {
            // The reset branch stores an empty file name in the settings and then relabels through
            // UpdateLocalization.
            if (localizationFile == null || localizationFile.Length == 0)
            {
                StiLocalization.Localization = string.Empty;
                StiSettings.Load();
                StiSettings.Set("Localization", "FileName", string.Empty);
                StiSettings.Save();
                UpdateLocalization();
                return;
            }

            // Only the file name is kept, so a value such as sub/de.xml is stored and compared as
            // de.xml, matching the Tag values built from FileInfo.Name.
            localizationFile = Path.GetFileName(localizationFile);
            string name, culture, versionStr;
            StiLocalization.GetParam(localizationFile, out name, out culture, out versionStr);
            if (name != null && name != "")
            {
                // Localization is set before the settings are saved and before UpdateLocalization
                // runs, so the relabelling happens with the new value already in place.
                StiLocalization.Localization = localizationFile;
                // The settings are loaded before the single key is set and saved, the same
                // sequence as in the reset branch.
                StiSettings.Load();
                StiSettings.Set("Localization", "FileName", localizationFile);
                StiSettings.Save();
                UpdateLocalization();
            }
        }

        private void BuildExportMenu()
        {
            // With no registered export services, both submenus keep only what the XAML declares.
            var list = StiExportService.GetExportServices();

            if (list.Count > 0)
            {
                var groups = new Hashtable();

                var keys = list.ToArray();
                // Sorting by StiExportPositionComparer fixes both the category order and the order
                // of items inside each category.
                Array.Sort(keys, StiExportPositionComparer.Comparer);

                // groups only detects duplicates, while categories keeps each GroupCategory once
                // in first-seen order; for example, sorted categories X, Data, X, Image give X,
                // Data, Image.
                var categories = new StiStringCollection();
                foreach (StiExportService export in keys)
                {
                    if (groups[export.GroupCategory] == null)
                    {
                        groups.Add(export.GroupCategory, export.GroupCategory);
                        categories.Add(export.GroupCategory);
                    }
                }

                // The four group items are created only on first use, so an empty Data or Image
                // submenu is never added.
                MenuItem itemGroupGraphics = null;
                MenuItem itemGroupData = null;

                MenuItem itemGroupMailGraphics = null;
                MenuItem itemGroupMailData = null;

                // The nested loop rescans all sorted services for each category, grouping items by
                // category while keeping their sorted order within it.
                foreach (string category in categories)
                {
                    foreach (StiExportService export in keys)
                    {
                        if (category == export.GroupCategory)
                        {
                            // Two separate items are built per service because a WPF element can
                            // have only one parent; this one goes under Save and calls
                            // cmExport_Click.
                            var item = new MenuItem();
                            item.Header = export.ExportNameInMenu;
                            var image = new Image();
                            // Stretch.None shows the icon at its source size instead of scaling it
                            // to the icon area.
                            image.Stretch = System.Windows.Media.Stretch.None;
                            image.Source = StiImageHelper.GetImageFromBitmapService(export);
                            item.Icon = image;
                            item.Tag = export;
                            item.Click += new RoutedEventHandler(cmExport_Click);

                            // Data goes into a Data submenu, Image and Meta share one Image
                            // submenu, and any other category is added straight to Save.
                            if (export.GroupCategory == "Data")
                            {
                                if (itemGroupData == null)
                                {
                                    itemGroupData = new MenuItem();
                                    itemGroupData.Header = StiLocalization.Get("PropertyMain", "Data");
                                }
                                itemGroupData.Items.Add(item);
                            }
                            else if (export.GroupCategory == "Image" || export.GroupCategory == "Meta")
                            {
                                if (itemGroupGraphics == null)
                                {
                                    itemGroupGraphics = new MenuItem();
                                    itemGroupGraphics.Header = StiLocalization.Get("PropertyMain", "Image");
                                }
                                itemGroupGraphics.Items.Add(item);
                            }
                            else
                            {
                                this.miSave.Items.Add(item);
                            }

                            // The twin item for Send E-mail holds the same service in Tag but
                            // calls cmSendEMail_Click.
                            var itemMail = new MenuItem();
                            itemMail.Header = export.ExportNameInMenu;
                            var imageMail = new Image();
                            imageMail.Stretch = System.Windows.Media.Stretch.None;
                            imageMail.Source = StiImageHelper.GetImageFromBitmapService(export);
                            itemMail.Icon = imageMail;
                            itemMail.Tag = export;
                            itemMail.Click += new RoutedEventHandler(cmSendEMail_Click);

                            if (export.GroupCategory == "Data")
                            {
                                if (itemGroupMailData == null)
                                {
                                    itemGroupMailData = new MenuItem();
                                    itemGroupMailData.Header = StiLocalization.Get("PropertyMain", "Data");
                                }
                                itemGroupMailData.Items.Add(itemMail);
                            }
                            else if (export.GroupCategory == "Image" || export.GroupCategory == "Meta")
                            {
                                if (itemGroupMailGraphics == null)
                                {
                                    itemGroupMailGraphics = new MenuItem();
                                    itemGroupMailGraphics.Header = StiLocalization.Get("PropertyMain", "Image");
                                }
                                itemGroupMailGraphics.Items.Add(itemMail);
                            }
                            else
                            {
                                miSendEMail.Items.Add(itemMail);
                            }
                        }
                    }
                }

                // The group submenus are appended only after all direct items, so in both menus
                // the direct exports come first, then Data, then Image, whatever the sorted order.
                if (itemGroupData != null)
                {
                    this.miSave.Items.Add(itemGroupData);
                }

                if (itemGroupGraphics != null)
                {
                    this.miSave.Items.Add(itemGroupGraphics);
                }

                if (itemGroupMailData != null)
                {
                    miSendEMail.Items.Add(itemGroupMailData);
                }

                if (itemGroupMailGraphics != null)
                {
                    miSendEMail.Items.Add(itemGroupMailGraphics);
                }
            }
        }
        #endregion

        /// <summary>
        /// Relabels the window and then clears every language check mark, so a caller has to check
        /// the chosen item afterwards. The MenuItem cast holds because BuildSelectLanguageMenuItem
        /// adds only MenuItems.
        /// </summary>
        private void UpdateLocalization()
        {
            Localize();

            foreach (MenuItem item in this.miSelectUILanguage.Items)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// Only sets the title and the headers of named items, so it can run any number of times;
        /// headers of export, group and language items built in code are not relabelled here.
        /// </summary>
        private void Localize()
        {
            Title = StiLocalization.Get("FormTitles", "ViewerApplication");

            // Replace removes every '&' from the main-menu strings, e.g. '&File' becomes 'File',
            // while the FormViewer strings are used as returned.
            this.miFile.Header = StiLocalization.Get("MainMenu", "menuFile").Replace("&", "");
            this.miOpen.Header = StiLocalization.Get("FormViewer", "Open");
            this.miSave.Header = StiLocalization.Get("FormViewer", "Save");
            this.miSendEMail.Header = StiHint.CreateHint(StiLocalization.Get("FormViewer", "SendEMail"));
            this.miPrint.Header = StiLocalization.Get("FormViewer", "Print");
            this.miSelectUILanguage.Header = StiLocalization.Get("FormOptions", "SelectUILanguage");
            this.miExit.Header = StiLocalization.Get("MainMenu", "menuFileExit").Replace("&", "");

            this.miEdit.Header = StiLocalization.Get("MainMenu", "menuEdit").Replace("&", "");
            this.miPageAdd.Header = StiLocalization.Get("FormViewer", "PageNew");
            this.miPageDelete.Header = StiLocalization.Get("FormViewer", "PageDelete");
            this.miPageEdit.Header = StiLocalization.Get("FormViewer", "PageDesign");
            this.miPageSize.Header = StiLocalization.Get("FormViewer", "PageSize");
            this.miGoToPage.Header = StiLocalization.Get("FormViewer", "GoToPage");
            this.miToolFind.Header = StiHint.CreateHint(StiLocalization.Get("FormViewer", "Find"));
            this.miToolEditor.Header = StiHint.CreateHint(StiLocalization.Get("FormViewer", "Editor"));

            this.miView.Header = StiLocalization.Get("MainMenu", "menuView").Replace("&", "");
            this.miBookmarks.Header = StiLocalization.Get("FormViewer", "Bookmarks");
            this.miThumbnails.Header = StiLocalization.Get("FormViewer", "Thumbnails");
            this.miDotMatrixMode.Header = StiLocalization.Get("Export", "DotMatrixMode");
            this.miFullScreen.Header = StiLocalization.Get("FormViewer", "FullScreen");
            this.miZoomPageWidth.Header = StiLocalization.Get("FormViewer", "ZoomPageWidth");
            this.miZoomOnePage.Header = StiLocalization.Get("FormViewer", "ZoomOnePage");
            this.miZoomTwoPages.Header = StiLocalization.Get("FormViewer", "ZoomTwoPages");
            this.miViewModeSinglePage.Header = StiLocalization.Get("FormViewer", "PageViewModeSinglePage");
            this.miViewModeContinuesPages.Header = StiLocalization.Get("FormViewer", "PageViewModeContinuous");
            this.miViewModeMultiplePages.Header = StiLocalization.Get("FormViewer", "PageViewModeMultiplePages");
        }

        /// <summary>
        /// Chains with a null report, so no report is assigned to the viewer.
        /// </summary>
        public StiViewerWindow()
            : this(null)
        {
        }

        public StiViewerWindow(StiReport report)
        {
            // The theme is loaded before InitializeComponent, and the named menu items that
            // Localize and the builders use exist only after it.
            StiThemesHelper.LoadTheme(this);
            InitializeComponent();
            Localize();

            BuildSelectLanguageMenuItem();
            BuildExportMenu();
            // The handler is attached and then called once directly, so the menu matches the
            // viewer's state before any event fires; the null sender is never read.
            viewer.RefreshControlState += new EventHandler(viewer_RefreshControlState);
            viewer_RefreshControlState(null, EventArgs.Empty);

            // The report is assigned last, after the handler is attached, and a null report leaves
            // viewer.Report as it is.
            if (report != null) viewer.Report = report;
        }
    }
}
