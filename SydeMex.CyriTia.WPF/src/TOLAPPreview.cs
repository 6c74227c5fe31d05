/*
 * A WinForms dialog that previews an OLAP grid export page by page and maps its toolbar to zoom,
 * paging, page layout, printing and file export. The constructor builds the controls, wires the
 * mouse wheel, then takes the grid from the export object, builds the export menu from the grid's
 * allowed formats, and binds a TPrintDocument to the preview control. The Zoom property converts
 * between the percent the user sees and the control's own zoom through _Magnification. The
 * StartPage setter, InitMenuState and the last-page button share one paging limit, and the page
 * combo box, StartPage and SetPageHint keep the selection and status text in step. When printing
 * ends, the magnification drops to 1 and the zoom presets are filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;
using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WinForms.Common;
using System.Drawing;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// TOLAPPreview - форма с предпросмотром и параметрами печати таблицы разбоки данных TOLAPGrid
    /// </summary>
    public sealed class TOLAPPreview : System.Windows.Forms.Form
    {
        /// <summary>
        /// Таблица
        /// </summary>
        private TOLAPGridGeneric _Grid = null;

        /// <summary>
        /// Zoom is reported relative to this factor, so ppcPrint.Zoom = Zoom * _Magnification. At
        /// 0.32, a shown 100% sets the control to 0.32 and a shown 50% sets it to 0.16.
        /// </summary>
        private double _Magnification = 0.32;
        /// <summary>
        /// Таблица
        /// </summary>
        public TOLAPGridGeneric Grid { get { return _Grid; } }

        /// <summary>
        /// The export object passed to the constructor. It supplies the grid, the page size and
        /// orientation used by the fit-to-page zooms, the print document and every file export, and
        /// the settings dialogs edit it in place.
        /// </summary>
        private TOLAPExportBase _OLAPExport;
        /// <summary>
        /// This is also the percent divisor. Zoom 0.75 is shown as 75%, and typed input is divided
        /// by it.
        /// </summary>
        private const double __ZOOMMAX = 100;
        /// <summary>
        /// Lower bound for Zoom: the zoom-out button is disabled at or below it, and a typed
        /// percent under 1 is rejected.
        /// </summary>
        private const double __ZOOMMIN = 0.01;
        /// <summary>
        /// Created in the constructor. Its CountPages drives the paging limits, the button states
        /// and the status text, and its EndPrint event resets the zoom.
        /// </summary>
        TPrintDocument _PrintDocument = null;
        /// <summary>
        /// A copy of the grid's allowed convert types, made by FillMenuExport. AddExportMenu checks
        /// it to decide which format items to create.
        /// </summary>
        List<TConvertType> allows;
        /// <summary>
        /// Stays null until FillMenuExport runs with a grid set. Its Checked flag is the only state
        /// this item keeps.
        /// </summary>
        ToolStripMenuItem tmsSelection;
        /// <summary>
        /// TOLAPPreview represents a preview window with setting parameters
        /// </summary>
        TOLAPPreview()
        {
            // InitializeComponent must run first, because Init uses ppcPrint, which is created
            // there.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// TOLAPPreview represents a preview window with setting parameters
        /// </summary>
        /// <param name="AOLAPExport">OLAP table</param>
        public TOLAPPreview(TOLAPExportBase AOLAPExport): this()
        {
            // The export object is kept for the life of the form and shared with the print
            // document and the dialogs opened from here.
            this._OLAPExport = AOLAPExport;
            _Grid = AOLAPExport.GridInner;
            if (_Grid == null)
                new ArgumentNullException("Grid not assigned!");

            // Runs after _Grid is set, because the menu is built from the grid's allowed convert
            // types.
            FillMenuExport(tsbExport);  
            // The print document receives both the export object and this form.
            _PrintDocument = new TPrintDocument(AOLAPExport, this);
            _PrintDocument.EndPrint+=new PrintEventHandler(_PrintDocument_EndPrint);
            // From here on the preview control renders its pages from this document.
            ppcPrint.Document = _PrintDocument;
            InitLocalText();
        }

        void InitLocalText()
        {
        }

        private void _PrintDocument_EndPrint(object sender, PrintEventArgs e)
        {
            // This must change before Zoom is set, because the Zoom setter multiplies by it. After
            // a print the control runs at 1:1, and Zoom = 1 means control zoom 1.
            _Magnification = 1;
            // The zoom presets are put into tscZoom here.
            ZoomReFillMenu();
            Zoom = 1;
        }

        /// <summary>
        /// инициализация состояний кнопок
        /// </summary>
        internal void InitMenuState()
        {
            // Both limits are compared in user units, so the zoom-in button turns off at Zoom 100,
            // which is 10000%.
            tsbZoomIn.Enabled = Zoom < __ZOOMMAX;
            tsbZoomOut.Enabled = Zoom > __ZOOMMIN;
            // Convert.ToInt32 rounds halves to even, so a Zoom of 0.125 gives 12.5 and is shown as
            // "12%".
            tscZoom.Text = String.Format("{0}%", Convert.ToInt32(__ZOOMMAX * Zoom));

            // The first and prior buttons are enabled whenever the view does not start on page 0.
            tsbPageFirst.Enabled = StartPage > 0;
            tsbPagePrior.Enabled = tsbPageFirst.Enabled;
            tsbPageCustom.Enabled = _PrintDocument.CountPages > 0;
            
            // The number of pages on screen at once, which the layout buttons set to 1, 2 or 4.
            int PageView = ppcPrint.Columns * ppcPrint.Rows;
            int PageViewLast = _PrintDocument.CountPages % PageView;
            // The last allowed start page is CountPages - 1 - PageViewLast, and PageViewLast is
            // never less than one below the number of pages on screen. With 10 pages in a 2x2
            // view, 10 % 4 = 2 and Max(3, 2) = 3, so paging stops at start page 6, which shows
            // pages 7 to 10. With one page per view the limit is 9. The StartPage setter and the
            // last-page button use the same formula, so change them together.
            PageViewLast = Math.Max(PageView-1, PageViewLast);
            tsbPageNext.Enabled = StartPage < _PrintDocument.CountPages - 1 - PageViewLast;
            tsbPageLast.Enabled = tsbPageNext.Enabled;

            // Two-page view is offered only when there is more than one page.
            tsbPageTwo.Enabled = _PrintDocument.CountPages > 1;
            // Two-page view needs at least 2 pages and four-page view at least 3. This assignment
            // decides the final state of tsbPageCustom.
            tsbPageCustom.Enabled = _PrintDocument.CountPages > 2;
        }

        /// <summary>
        /// вывод на печать
        /// </summary>
        public void Print()
        {
            // Printing raises EndPrint when it finishes, which switches the preview to 1:1 and
            // fills the zoom presets.
            _PrintDocument.Print();
        }

        /// <summary>
        /// вызывает форму
        /// </summary>
        public new void ShowDialog()
        {
            // This hides Form.ShowDialog, so the form is shown modally and the dialog result is
            // not returned.
            base.ShowDialog();
        }

        private void tsbPageSettings_Click(object sender, EventArgs e)
        {
            // The dialog edits the shared export object, so a confirmed change affects both the
            // preview and later exports.
            TOLAPDialogExportSettings s = new TOLAPDialogExportSettings(_OLAPExport);
            if (s.ShowDialog() == DialogResult.OK)
            {
                // Redraws the pages with the changed export options.
                ppcPrint.InvalidatePreview();
            }
        }

        #region export
        /// <summary>
        /// The drop-down is rebuilt from nothing in a fixed order, with format groups separated by
        /// separators and the selection and settings items at the end.
        /// </summary>
        private void FillMenuExport(ToolStripDropDownButton AMainMenuItem)
        {
            // This also discards the items that InitializeComponent placed in the drop-down.
            AMainMenuItem.DropDown.Items.Clear();

            TOLAPGridGeneric grid = Grid;
            if (grid != null)
            {
                allows = new List<TConvertType>();
                allows.AddRange(grid.AllowedConvertType);
            }

            // Of the formats below, only those in the allowed list get an item. They keep this
            // order, and AddSeparator closes up any gaps that disallowed formats leave.
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctTXT, ILPreview.Images["16.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctCSV, ILPreview.Images["16.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctHTML, ILPreview.Images["16.bmp"]);
            AddSeparator(AMainMenuItem);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctBMP, ILPreview.Images["12.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctTIFF, ILPreview.Images["12.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctPNG, ILPreview.Images["13.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctGIF, ILPreview.Images["13.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctJPG, ILPreview.Images["13.bmp"]);
            AddSeparator(AMainMenuItem);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctPDF, ILPreview.Images["14.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctXLS, ILPreview.Images["11.bmp"]);
            AddExportMenu(AMainMenuItem, tmsExport_Click, TConvertType.ctXML, ILPreview.Images["17.bmp"]);

            //selection
            if (_Grid != null)
            {
                // Added only when a grid is present, so the selection toggle never appears without
                // one.
                AddSeparator(AMainMenuItem);
                // This item has no export handler; it only toggles its check mark.
                tmsSelection = AddExportMenu(AMainMenuItem, "Selection", null);
                tmsSelection.Text = RadarUtils.GetResStr("exprt_ExportSelection");
                tmsSelection.Click += delegate(object a, EventArgs b) { tmsSelection.Checked = !tmsSelection.Checked; };
            }

            //settings
            AddSeparator(AMainMenuItem);
            // The item's name is built from the given text, giving "tmsExportSetting", and its
            // shown text comes from the localized resources.
            ToolStripMenuItem tms = AddExportMenu(AMainMenuItem, "ExportSetting", null);
            tms.Text = RadarUtils.GetResStr("exprt_ExportSettings");
            tms.Click += delegate(object a, EventArgs b)
            {
                TOLAPDialogExportSettings s = new TOLAPDialogExportSettings(_OLAPExport);
                s.ShowDialog();
            };
        }

        private static void AddSeparator(ToolStripDropDownButton AMainMenuItem)
        {
            // No separator is added to an empty menu or after another separator, so hidden formats
            // never leave a leading or doubled separator.
            if (AMainMenuItem.DropDown.Items.Count > 0 && !(AMainMenuItem.DropDownItems[AMainMenuItem.DropDownItems.Count - 1] is ToolStripSeparator))
                AMainMenuItem.DropDown.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Builds a format item whose Click runs AClick and whose Tag holds the format. It returns
        /// null when the format is not allowed.
        /// </summary>
        private ToolStripMenuItem AddExportMenu(ToolStripDropDownButton AMainMenuItem, EventHandler AClick, TConvertType AType, Image AImage)
        {
            // A format the grid does not allow gets no item, and null is returned.
            if (!allows.Contains(AType))
                return null;

            // The item's text is the format's description. Its name is "tms" followed by the
            // extension, so an extension "csv" gives "tmscsv".
            ToolStripMenuItem res = new ToolStripMenuItem(AType.Description);
            res.Name = "tms" + AType.Extention;
            res.Click += AClick;
            // tmsExport_Click reads the format back from Tag.
            res.Tag = AType;
            res.Image = AType.Icon;
            res.ImageAlign = ContentAlignment.MiddleLeft;
            res.ImageTransparentColor = System.Drawing.Color.Magenta;
            AMainMenuItem.DropDown.Items.Add(res);

            return res;
        }

        /// <summary>
        /// Builds a plain item with no click handler and no Tag, and the caller wires its
        /// behaviour. It is added whatever the allowed formats are.
        /// </summary>
        private ToolStripMenuItem AddExportMenu(ToolStripDropDownButton AMainMenuItem, string AName, Image AImage)
        {
            ToolStripMenuItem res = new ToolStripMenuItem(AName);
            res.Name = "tms" + AName;
            res.Image = AImage;
            res.ImageAlign = ContentAlignment.MiddleLeft;
            res.ImageTransparentColor = System.Drawing.Color.Magenta;
            AMainMenuItem.DropDown.Items.Add(res);

            return res;
        }

        /// <summary>
        /// Asks for a target file and writes the export in the format taken from the clicked item.
        /// </summary>
        private void tmsExport_Click(object sender, EventArgs e)
        {
            // This starting value is always replaced by the format read from the item's Tag.
            TConvertType res = TConvertType.ctBMP;
            ToolStripMenuItem s = sender as ToolStripMenuItem;
            // The sender must be an item built by the typed AddExportMenu, because only those
            // carry a TConvertType in Tag.
            res = (TConvertType)s.Tag;
            string AExtUpper = res.Extention.ToUpper();
            string AExtLower = res.Extention.ToLower();
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "." + res.Extention;
            // For an extension "csv" this gives "Description(*.csv)|*.CSV|All files (*.*)|*.*".
            dlg.Filter = String.Format("{0}(*.{1})|*.{2}", res.Description, AExtLower, AExtUpper);
            dlg.Filter += "|All files (*.*)|*.*";
            
            // The dialog title comes from the localized resources.
            dlg.Title = RadarUtils.GetResStr("exprt_FileExportName");
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                FileStream AStream = null;
                try
                {
                    // File.Create overwrites an existing file. The finally block closes the stream
                    // even if ExportTo throws, but the exception still leaves the handler and the
                    // file stays on disk.
                    AStream = File.Create(dlg.FileName);
                    // The export object writes the chosen format straight into the open file
                    // stream.
                    _OLAPExport.ExportTo(AStream, res);
                }
                finally
                {
                    if (AStream != null)
                        AStream.Close();
                }
            }
        }
        #endregion

        #region zoom scale
        /// <summary>
        /// текущее отображение страницы
        /// </summary>
        public double Zoom
        {
            // With a control zoom of 0.16 and a magnification of 0.32 this returns 0.5, which is
            // shown as 50%.
            get { return ppcPrint.Zoom / _Magnification; }
            set
            {
                // The control zoom is compared before and after the assignment. InitMenuState runs
                // only when the zoom actually changed, so setting the same zoom again does not
                // refresh the buttons.
                double zoom = ppcPrint.Zoom;
                // The stored control zoom is the user value times the magnification. For example,
                // Zoom 2 at 0.32 gives 0.64.
                ppcPrint.Zoom = value * _Magnification;
                if (zoom != ppcPrint.Zoom)
                    InitMenuState();
            }
        }

        /// <summary>
        /// Отмасштабировать для просмотра страницы по ширине
        /// </summary>
        /// <returns></returns>
        private double ZoomByWidth()
        {
            // In landscape the page's height is the width on screen. For example, a control 844
            // wide and a portrait page 827 wide give 844 / 844 = 1.0, and 0.5 with two columns.
            double res = 1.0;
            if (_OLAPExport.Options.PageOrientation==TPageOrientation.poLandscape)
                res = (1.0 * ppcPrint.Width / (_OLAPExport.Options.PageSize.Height + 17));
            else
                res = (1.0 * ppcPrint.Width / (_OLAPExport.Options.PageSize.Width + 17));
            // Divided by the column count so every column of pages fits across the control.
            return res / ppcPrint.Columns;
        }

        /// <summary>
        /// Отмасштабировать для просмотра страницы по высоте
        /// </summary>
        /// <returns></returns>
        private double ZoomByHeight()
        {
            // Portrait uses the page height and landscape the page width. For example, a control
            // 1200 high and a page 1168 high give 1.0, and 0.5 with two rows.
            double res = 1.0;
            if (_OLAPExport.Options.PageOrientation == TPageOrientation.poPortrait)
                res = (1.0 * ppcPrint.Height / (_OLAPExport.Options.PageSize.Height + 32));
            else
                res = (1.0 * ppcPrint.Height / (_OLAPExport.Options.PageSize.Width + 32));
             // Divided by the row count so every row of pages fits vertically.
             return res / ppcPrint.Rows;
        }

        /// <summary>
        /// Отмасштабировать для просмотра всей страницы
        /// </summary>
        /// <returns></returns>
        private double ZoomByAllPage()
        {
            // The smaller ratio makes the pages fit both ways.
            return Math.Min(ZoomByWidth(), ZoomByHeight());
        }

        /// <summary>
        /// The signature for zoom items that work out their value when chosen.
        /// tscZoom_SelectedIndexChanged calls such an item instead of reading a fixed percent.
        /// </summary>
        private delegate double TZoomDefine();

        private void tsbZoomOut_Click(object sender, EventArgs e)
        {
            // Each step of 0.1 is 10 percentage points. The guard keeps the result above about
            // 0.01; for example, 0.15 becomes 0.05.
            if (Zoom > 0.11)
                Zoom -= 0.1;
        }

        private void tsbZoomIn_Click(object sender, EventArgs e)
        {
            // Keeps the result at or below about 100.
            if (Zoom < 99.9)
                Zoom += 0.1;
        }

        private void tscZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An item is either a fixed percent, divided by 100 here, or a TZoomDefine computed at
            // the moment it is chosen, so a fit mode uses the current control size.
            TCheckBoxItem<double> item = tscZoom.SelectedItem as TCheckBoxItem<double>;
            if (item != null)
                Zoom = item.Data / __ZOOMMAX;

            TCheckBoxItem<TZoomDefine> itemDefine = tscZoom.SelectedItem as TCheckBoxItem<TZoomDefine>;
            if (itemDefine != null)
                Zoom = itemDefine.Data();
        }

        /// <summary>
        /// Only Enter is handled. Other keys just edit the box's text.
        /// </summary>
        private void tscZoom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                int Pers = -1;
                if (!int.TryParse(tscZoom.Text, out Pers))
                    return;
                // Accepts 1 to 10000 percent, which is Zoom 0.01 to 100.
                if (Pers / __ZOOMMAX < __ZOOMMIN || Pers / __ZOOMMAX > __ZOOMMAX)
                    return;
                // Clearing the selection raises SelectedIndexChanged with no item, so neither
                // branch there changes the zoom.
                tscZoom.SelectedIndex = -1;
                // The text now ends in "%", so pressing Enter again fails TryParse and does
                // nothing until a plain number is typed.
                tscZoom.Text = String.Format("{0}%", Pers);
                // Typing 150 and pressing Enter gives Zoom 1.5, shown as "150%".
                Zoom = Pers / __ZOOMMAX;
            }
        }
        #endregion

        /// <summary>
        /// Closing the form ends the modal ShowDialog call that opened it.
        /// </summary>
        private void tsbExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Rebuilds the page list so that item i always holds page i + 1, which the StartPage
        /// setter relies on when it sets the selected index.
        /// </summary>
        internal void SetPageCount(int APageCount)
        {
            tscbPageUser.Items.Clear();
            int count = APageCount;
            while (APageCount>0)
            {
                // Fills the box with 1..N in order. With 3 pages the items are 1, 2 and 3; with
                // zero pages the box stays empty.
                tscbPageUser.Items.Add(count - APageCount + 1);
                APageCount--;
            }
            SetPageHint();
        }

        //Выводит кол-во страниц отчета
        internal void SetPageHint()
        {
            // The total is the print document's page count at the time of the call.
            tssMessage.Text = String.Format("{0} - {1}", RadarUtils.GetResStr("preview_Statis_TotalPages"), _PrintDocument.CountPages);
            // Shown one-based.
            tssCurrentPage.Text = String.Format("{0} - {1}", RadarUtils.GetResStr("exprt_PrintCurrent"), StartPage + 1);
        }

        //Номер печатаемой страницы
        public int StartPage
        {
            // The zero-based index of the first page on screen, read straight from the preview
            // control.
            get { return ppcPrint.StartPage; }
            set 
            {
                // With one page on screen, 10 pages give 10 % 1 = 0 and Max(0, 0) = 0, so the
                // highest start page accepted is 9.
                int PageView = ppcPrint.Columns * ppcPrint.Rows;
                int PageViewLast = _PrintDocument.CountPages % PageView;
                // This is the same limit as in InitMenuState, so the buttons are enabled exactly
                // when this setter would accept the move. Out-of-range values are dropped
                // silently, which keeps Prior, Next and the mouse wheel from going past either
                // end.
                PageViewLast = Math.Max(PageView - 1, PageViewLast);
                if (value < 0 || value > _PrintDocument.CountPages - 1 - PageViewLast)
                    return; 
                // The control moves first, then the page box, the status text and the buttons
                // follow.
                ppcPrint.StartPage = value;
                // Item i of the page box holds page i + 1, so the zero-based start page is also
                // its index. Changing the index raises tscbPageUser_SelectedIndexChanged, which
                // sets StartPage again to the same value. That second pass finds the index
                // unchanged and stops.
                tscbPageUser.SelectedIndex = value;
                SetPageHint();
                InitMenuState();
            }
        }

        /// <summary>
        /// The setter always accepts 0, because it only refuses negative values and values past the
        /// last allowed start page.
        /// </summary>
        private void tsbPageFirst_Click(object sender, EventArgs e)
        {
            StartPage = 0;
        }

        private void tsbPagePrior_Click(object sender, EventArgs e)
        {
            // On page 0 this asks for -1, which the setter refuses.
            StartPage--;
        }

        private void tsbPageNext_Click(object sender, EventArgs e)
        {
            StartPage++;
        }

        /// <summary>
        /// With 10 pages in a 2x2 view this gives 10 - 1 - Max(3, 2) = 6, the same last start page
        /// that the setter allows.
        /// </summary>
        private void tsbPageLast_Click(object sender, EventArgs e)
        {
            int PageView = ppcPrint.Columns * ppcPrint.Rows;
            StartPage = _PrintDocument.CountPages - 1 - Math.Max(PageView - 1, _PrintDocument.CountPages % PageView);
        }

        private void tsbPageUser_KeyDown(object sender, KeyEventArgs e)
        {
            int pageNumber = -1;
            // Enter with a page number jumps to that page through the index. Any other key, or text
            // that is not a page number, puts the selection back on the current start page.
            if (int.TryParse(tscbPageUser.Text, out pageNumber) && e.KeyData == Keys.Return
                && pageNumber > 0 && pageNumber <= tscbPageUser.Items.Count)
            {
                // Setting the index raises tscbPageUser_SelectedIndexChanged, and that handler is
                // what moves StartPage.
                tscbPageUser.SelectedIndex = pageNumber-1;
            }
            else
                tscbPageUser.SelectedIndex = StartPage;
        }

        private void tscbPageUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remembered so the handler can tell whether the setter accepted the new index.
            int sp=StartPage;
            StartPage = tscbPageUser.SelectedIndex;
            // When the setter refused the index, StartPage is still sp. Assigning it again moves
            // the box selection and the status text back to the page really shown.
            if (StartPage == sp)
                StartPage = sp;
        }

        private void tsbPageOnce_Click(object sender, EventArgs e)
        {
            // Rows and columns must be set before refitting, because ZoomByAllPage divides by
            // them.
            ppcPrint.Rows = 1;
            ppcPrint.Columns = 1;
            tsbPageAllView_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Two pages side by side, then the zoom is refitted so both fit.
        /// </summary>
        private void tsbPageTwo_Click(object sender, EventArgs e)
        {
            ppcPrint.Rows = 1;
            ppcPrint.Columns = 2;
            tsbPageAllView_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Four pages in two rows of two, then the zoom is refitted so all four fit.
        /// </summary>
        private void tsbPageCustom_Click(object sender, EventArgs e)
        {
            ppcPrint.Rows = 2;
            ppcPrint.Columns = 2;
            tsbPageAllView_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fits the pages across the control, so a page may extend below its visible height.
        /// </summary>
        private void tsbPageWidth_Click(object sender, EventArgs e)
        {
            Zoom = ZoomByWidth();
        }

        private void tsbPrint_Click(object sender, EventArgs e)
        {
            // The print dialog receives the current start page and the page count.
            SydeMex.CyriTia.WPF.TOLAPPrint print = new SydeMex.CyriTia.WPF.TOLAPPrint(_OLAPExport, StartPage, _PrintDocument.CountPages);
            print.ShowDialog();
        }

        /// <summary>
        /// This also serves as the refit step after each layout change.
        /// </summary>
        private void tsbPageAllView_Click(object sender, EventArgs e)
        {
            Zoom = ZoomByAllPage();
        }

        /// <summary>
        /// The button that calls this is hidden in the designer, so the fit-to-height zoom is only
        /// reachable through code.
        /// </summary>
        private void tsbPageHeight_Click(object sender, EventArgs e)
        {
            Zoom = ZoomByHeight();
        }

        /// <summary>
        /// Focus is taken on click, because a WinForms control receives wheel events only while it
        /// has the focus.
        /// </summary>
        private void ppcPrint_Click(object sender, EventArgs e)
        {
            ppcPrint.Focus();
        }

        private void ppcPrint_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void ppcPrint_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel up goes to the previous page and wheel down to the next. The StartPage setter
            // ignores moves past either end.
            if (e.Delta > 0)
                StartPage--;
            else
                StartPage++;
        }

        /// <summary>
        /// The components container owns ILPreview, so disposing the container also frees the image
        /// list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void Init()
        {
            // The wheel handler is not wired in InitializeComponent, so it is added here, after
            // ppcPrint exists.
            ppcPrint.MouseWheel += ppcPrint_MouseWheel;
        }

        /// <summary>
        /// Replaces the zoom choices with fixed percents, from 500 down to 10. Each item's data is
        /// the percent, which is divided by 100 when chosen, so "75%" gives Zoom 0.75.
        /// </summary>
        private void ZoomReFillMenu()
        {
            tscZoom.Items.Clear();

            tscZoom.Items.AddRange(new Object[] {
            new TCheckBoxItem<double> ("500%", 500),
            new TCheckBoxItem<double> ("200%", 200),
            new TCheckBoxItem<double>("100%", __ZOOMMAX),
            new TCheckBoxItem<double>("75%", 75),
            new TCheckBoxItem<double>("50%",50),
            new TCheckBoxItem<double>("25%", 25),
            new TCheckBoxItem<double>("10%", 10)
            });
        }

        #region Designer

        /// <summary>
        /// The designer container. The image list is created with it, so it is disposed together
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripSeparator tss1;
        private System.Windows.Forms.ToolStripButton tsbPageSettings;
        private System.Windows.Forms.ToolStripSeparator tss2;
        private System.Windows.Forms.ToolStripButton tsbFullScreen;
        private System.Windows.Forms.ToolStripButton tsbPageOnce;
        private System.Windows.Forms.ToolStripButton tsbPageTwo;
        private System.Windows.Forms.ToolStripButton tsbPageCustom;
        private System.Windows.Forms.ToolStripButton tsbPageWidth;
        private System.Windows.Forms.ToolStripSeparator tss3;
        private System.Windows.Forms.ToolStripButton tsbZoomOut;
        /// <summary>
        /// Its items are zoom presets, and its text also takes a typed percent, which is applied
        /// when Enter is pressed.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox tscZoom;
        private System.Windows.Forms.ToolStripButton tsbZoomIn;
        private System.Windows.Forms.ToolStripSeparator tss4;
        private System.Windows.Forms.ToolStripButton tsbExit;
        private System.Windows.Forms.StatusStrip ssStatusBar;
        private System.Windows.Forms.ToolStripButton tsbPageFirst;
        private System.Windows.Forms.ToolStripButton tsbPagePrior;
        private System.Windows.Forms.ToolStripButton tsbPageNext;
        private System.Windows.Forms.ToolStripButton tsbPageLast;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton tsbExport;
        private System.Windows.Forms.ToolStripMenuItem txtToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem htmlToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem bitmapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tiffToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pngToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem jpgToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem pDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xLSToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Panel pnBack;
        /// <summary>
        /// FillMenuExport looks up its images by the keys "11.bmp" to "17.bmp".
        /// </summary>
        private System.Windows.Forms.ImageList ILPreview;
        /// <summary>
        /// Item i holds page i + 1. The items are refilled by SetPageCount, and the selected index
        /// is kept equal to StartPage.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox tscbPageUser;
        private System.Windows.Forms.ToolStripStatusLabel tssMessage;
        /// <summary>
        /// The preview surface. Its Zoom, StartPage, Rows and Columns are driven from this form.
        /// </summary>
        private TPrintPreviewControl ppcPrint;
        private System.Windows.Forms.ToolStripStatusLabel tssCurrentPage;
        private System.Windows.Forms.ToolStripButton tsbPageAllView;
        private System.Windows.Forms.ToolStripButton tsbPageHeight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        /// <summary>
        /// Builds the toolbar, the status strip, the scrolling panel and the preview control. The
        /// export drop-down items added here are cleared and rebuilt by FillMenuExport.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TOLAPPreview));
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsbExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.txtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.htmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.bitmapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tiffToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pngToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jpgToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.pDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xLSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tss1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPageSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPageFirst = new System.Windows.Forms.ToolStripButton();
            this.tsbPagePrior = new System.Windows.Forms.ToolStripButton();
            this.tscbPageUser = new System.Windows.Forms.ToolStripComboBox();
            this.tsbPageNext = new System.Windows.Forms.ToolStripButton();
            this.tsbPageLast = new System.Windows.Forms.ToolStripButton();
            this.tss2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFullScreen = new System.Windows.Forms.ToolStripButton();
            this.tsbPageOnce = new System.Windows.Forms.ToolStripButton();
            this.tsbPageTwo = new System.Windows.Forms.ToolStripButton();
            this.tsbPageCustom = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPageAllView = new System.Windows.Forms.ToolStripButton();
            this.tsbPageHeight = new System.Windows.Forms.ToolStripButton();
            this.tsbPageWidth = new System.Windows.Forms.ToolStripButton();
            this.tss3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tscZoom = new System.Windows.Forms.ToolStripComboBox();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tss4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbExit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ssStatusBar = new System.Windows.Forms.StatusStrip();
            this.tssMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssCurrentPage = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnBack = new System.Windows.Forms.Panel();
            this.ppcPrint = new SydeMex.CyriTia.WPF.TPrintPreviewControl();
            this.ILPreview = new System.Windows.Forms.ImageList(this.components);
            this.tsMain.SuspendLayout();
            this.ssStatusBar.SuspendLayout();
            this.pnBack.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbPrint,
            this.tsbExport,
            this.tss1,
            this.tsbPageSettings,
            this.toolStripSeparator2,
            this.tsbPageFirst,
            this.tsbPagePrior,
            this.tscbPageUser,
            this.tsbPageNext,
            this.tsbPageLast,
            this.tss2,
            this.tsbFullScreen,
            this.tsbPageOnce,
            this.tsbPageTwo,
            this.tsbPageCustom,
            this.toolStripSeparator3,
            this.tsbPageAllView,
            this.tsbPageHeight,
            this.tsbPageWidth,
            this.tss3,
            this.tsbZoomIn,
            this.tscZoom,
            this.tsbZoomOut,
            this.tss4,
            this.tsbExit,
            this.toolStripSeparator1});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(787, 25);
            this.tsMain.TabIndex = 0;
            this.tsMain.Text = "toolStrip1";
            // 
            // tsbPrint
            // 
            this.tsbPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrint.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_PrintHS;
            this.tsbPrint.ImageTransparentColor = System.Drawing.Color.Black;
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.tsbPrint.Size = new System.Drawing.Size(30, 22);
            this.tsbPrint.Text = "Печать";
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // tsbExport
            // 
            this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.txtToolStripMenuItem,
            this.htmlToolStripMenuItem,
            this.toolStripMenuItem1,
            this.bitmapToolStripMenuItem,
            this.tiffToolStripMenuItem,
            this.pngToolStripMenuItem,
            this.jpgToolStripMenuItem,
            this.toolStripMenuItem2,
            this.pDFToolStripMenuItem,
            this.xLSToolStripMenuItem});
            this.tsbExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExport.Name = "tsbExport";
            this.tsbExport.Size = new System.Drawing.Size(13, 22);
            this.tsbExport.Text = "Экспорт";
            // 
            // txtToolStripMenuItem
            // 
            this.txtToolStripMenuItem.Name = "txtToolStripMenuItem";
            this.txtToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // htmlToolStripMenuItem
            // 
            this.htmlToolStripMenuItem.Name = "htmlToolStripMenuItem";
            this.htmlToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(64, 6);
            // 
            // bitmapToolStripMenuItem
            // 
            this.bitmapToolStripMenuItem.Name = "bitmapToolStripMenuItem";
            this.bitmapToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // tiffToolStripMenuItem
            // 
            this.tiffToolStripMenuItem.Name = "tiffToolStripMenuItem";
            this.tiffToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // pngToolStripMenuItem
            // 
            this.pngToolStripMenuItem.Name = "pngToolStripMenuItem";
            this.pngToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // jpgToolStripMenuItem
            // 
            this.jpgToolStripMenuItem.Name = "jpgToolStripMenuItem";
            this.jpgToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(64, 6);
            // 
            // pDFToolStripMenuItem
            // 
            this.pDFToolStripMenuItem.Name = "pDFToolStripMenuItem";
            this.pDFToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // xLSToolStripMenuItem
            // 
            this.xLSToolStripMenuItem.Name = "xLSToolStripMenuItem";
            this.xLSToolStripMenuItem.Size = new System.Drawing.Size(67, 22);
            // 
            // tss1
            // 
            this.tss1.Name = "tss1";
            this.tss1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbPageSettings
            // 
            this.tsbPageSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageSettings.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_ToolBox;
            this.tsbPageSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageSettings.Name = "tsbPageSettings";
            this.tsbPageSettings.Size = new System.Drawing.Size(23, 22);
            this.tsbPageSettings.Text = "Настройки просмотра и экспорта";
            this.tsbPageSettings.Click += new System.EventHandler(this.tsbPageSettings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbPageFirst
            // 
            this.tsbPageFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageFirst.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_MoveFirstHS;
            this.tsbPageFirst.ImageTransparentColor = System.Drawing.Color.Black;
            this.tsbPageFirst.Name = "tsbPageFirst";
            this.tsbPageFirst.Size = new System.Drawing.Size(23, 22);
            this.tsbPageFirst.Text = "|<";
            this.tsbPageFirst.ToolTipText = "Перейти к первой";
            this.tsbPageFirst.Click += new System.EventHandler(this.tsbPageFirst_Click);
            // 
            // tsbPagePrior
            // 
            this.tsbPagePrior.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPagePrior.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_MovePrior;
            this.tsbPagePrior.ImageTransparentColor = System.Drawing.Color.Black;
            this.tsbPagePrior.Name = "tsbPagePrior";
            this.tsbPagePrior.Size = new System.Drawing.Size(23, 22);
            this.tsbPagePrior.Text = "<";
            this.tsbPagePrior.ToolTipText = "Перейти к предыдущей";
            this.tsbPagePrior.Click += new System.EventHandler(this.tsbPagePrior_Click);
            // 
            // tscbPageUser
            // 
            this.tscbPageUser.MaxDropDownItems = 12;
            this.tscbPageUser.Name = "tscbPageUser";
            this.tscbPageUser.Size = new System.Drawing.Size(75, 25);
            this.tscbPageUser.Text = "1";
            this.tscbPageUser.ToolTipText = "Перейти к странице";
            this.tscbPageUser.SelectedIndexChanged += new System.EventHandler(this.tscbPageUser_SelectedIndexChanged);
            this.tscbPageUser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsbPageUser_KeyDown);
            // 
            // tsbPageNext
            // 
            this.tsbPageNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageNext.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_MoveNextHS;
            this.tsbPageNext.ImageTransparentColor = System.Drawing.Color.Black;
            this.tsbPageNext.Name = "tsbPageNext";
            this.tsbPageNext.Size = new System.Drawing.Size(23, 22);
            this.tsbPageNext.Text = ">";
            this.tsbPageNext.ToolTipText = "Перейти к следующей";
            this.tsbPageNext.Click += new System.EventHandler(this.tsbPageNext_Click);
            // 
            // tsbPageLast
            // 
            this.tsbPageLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageLast.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_MoveLastHS;
            this.tsbPageLast.ImageTransparentColor = System.Drawing.Color.Black;
            this.tsbPageLast.Name = "tsbPageLast";
            this.tsbPageLast.Size = new System.Drawing.Size(23, 22);
            this.tsbPageLast.Text = ">|";
            this.tsbPageLast.ToolTipText = "Перейти к последней";
            this.tsbPageLast.Click += new System.EventHandler(this.tsbPageLast_Click);
            // 
            // tss2
            // 
            this.tss2.Name = "tss2";
            this.tss2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbFullScreen
            // 
            this.tsbFullScreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFullScreen.Enabled = false;
            this.tsbFullScreen.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_fullscreen;
            this.tsbFullScreen.ImageTransparentColor = System.Drawing.Color.White;
            this.tsbFullScreen.Name = "tsbFullScreen";
            this.tsbFullScreen.Size = new System.Drawing.Size(23, 22);
            this.tsbFullScreen.Text = "toolStripButton1";
            this.tsbFullScreen.Visible = false;
            // 
            // tsbPageOnce
            // 
            this.tsbPageOnce.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageOnce.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_OncePage;
            this.tsbPageOnce.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageOnce.Name = "tsbPageOnce";
            this.tsbPageOnce.Size = new System.Drawing.Size(23, 22);
            this.tsbPageOnce.Text = "toolStripButton9";
            this.tsbPageOnce.ToolTipText = "Одна страница";
            this.tsbPageOnce.Click += new System.EventHandler(this.tsbPageOnce_Click);
            // 
            // tsbPageTwo
            // 
            this.tsbPageTwo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageTwo.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_TwoPages;
            this.tsbPageTwo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageTwo.Name = "tsbPageTwo";
            this.tsbPageTwo.Size = new System.Drawing.Size(23, 22);
            this.tsbPageTwo.Text = "toolStripButton10";
            this.tsbPageTwo.ToolTipText = "2 страницы";
            this.tsbPageTwo.Click += new System.EventHandler(this.tsbPageTwo_Click);
            // 
            // tsbPageCustom
            // 
            this.tsbPageCustom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageCustom.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_MultiplePages;
            this.tsbPageCustom.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageCustom.Name = "tsbPageCustom";
            this.tsbPageCustom.Size = new System.Drawing.Size(23, 22);
            this.tsbPageCustom.Text = "toolStripButton11";
            this.tsbPageCustom.ToolTipText = "4 страницы";
            this.tsbPageCustom.Click += new System.EventHandler(this.tsbPageCustom_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbPageAllView
            // 
            this.tsbPageAllView.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageAllView.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_ToAllPage;
            this.tsbPageAllView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageAllView.Name = "tsbPageAllView";
            this.tsbPageAllView.Size = new System.Drawing.Size(23, 22);
            this.tsbPageAllView.Text = "A";
            this.tsbPageAllView.ToolTipText = "Приблизить ко всем";
            this.tsbPageAllView.Click += new System.EventHandler(this.tsbPageAllView_Click);
            // 
            // tsbPageHeight
            // 
            this.tsbPageHeight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageHeight.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_ToHeight;
            this.tsbPageHeight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageHeight.Name = "tsbPageHeight";
            this.tsbPageHeight.Size = new System.Drawing.Size(23, 22);
            this.tsbPageHeight.Text = "H";
            this.tsbPageHeight.ToolTipText = "Отмасштабировать по высоте";
            this.tsbPageHeight.Visible = false;
            this.tsbPageHeight.Click += new System.EventHandler(this.tsbPageHeight_Click);
            // 
            // tsbPageWidth
            // 
            this.tsbPageWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPageWidth.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_ToWidth;
            this.tsbPageWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPageWidth.Name = "tsbPageWidth";
            this.tsbPageWidth.Size = new System.Drawing.Size(23, 22);
            this.tsbPageWidth.ToolTipText = "Отмасштабировать по ширине";
            this.tsbPageWidth.Click += new System.EventHandler(this.tsbPageWidth_Click);
            // 
            // tss3
            // 
            this.tss3.Name = "tss3";
            this.tss3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbZoomIn
            // 
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("tsbZoomIn.Image")));
            this.tsbZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbZoomIn.Name = "tsbZoomIn";
            this.tsbZoomIn.Size = new System.Drawing.Size(23, 22);
            this.tsbZoomIn.Text = "ZoomIn";
            this.tsbZoomIn.ToolTipText = "rsZoomIn";
            this.tsbZoomIn.Click += new System.EventHandler(this.tsbZoomIn_Click);
            // 
            // tscZoom
            // 
            this.tscZoom.MaxDropDownItems = 12;
            this.tscZoom.Name = "tscZoom";
            this.tscZoom.Size = new System.Drawing.Size(121, 25);
            this.tscZoom.ToolTipText = "Особый масштаб";
            this.tscZoom.SelectedIndexChanged += new System.EventHandler(this.tscZoom_SelectedIndexChanged);
            this.tscZoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tscZoom_KeyDown);
            // 
            // tsbZoomOut
            // 
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomOut.Image = global::SydeMex.CyriTia.WPF.Properties.Resources.Report_ZoomOut;
            this.tsbZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbZoomOut.Name = "tsbZoomOut";
            this.tsbZoomOut.Size = new System.Drawing.Size(23, 22);
            this.tsbZoomOut.Text = "ZoomOut";
            this.tsbZoomOut.Click += new System.EventHandler(this.tsbZoomOut_Click);
            // 
            // tss4
            // 
            this.tss4.Name = "tss4";
            this.tss4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbExit
            // 
            this.tsbExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbExit.Image = ((System.Drawing.Image)(resources.GetObject("tsbExit.Image")));
            this.tsbExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExit.Name = "tsbExit";
            this.tsbExit.Size = new System.Drawing.Size(45, 22);
            this.tsbExit.Text = "Выход";
            this.tsbExit.ToolTipText = "Закрыть предпросмотр";
            this.tsbExit.Click += new System.EventHandler(this.tsbExit_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // ssStatusBar
            // 
            this.ssStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMessage,
            this.tssCurrentPage});
            this.ssStatusBar.Location = new System.Drawing.Point(0, 378);
            this.ssStatusBar.Name = "ssStatusBar";
            this.ssStatusBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.ssStatusBar.Size = new System.Drawing.Size(787, 22);
            this.ssStatusBar.TabIndex = 6;
            this.ssStatusBar.Text = "statusStrip1";
            // 
            // tssMessage
            // 
            this.tssMessage.AutoSize = false;
            this.tssMessage.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.tssMessage.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.tssMessage.Name = "tssMessage";
            this.tssMessage.Size = new System.Drawing.Size(175, 17);
            // 
            // tssCurrentPage
            // 
            this.tssCurrentPage.AutoSize = false;
            this.tssCurrentPage.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.tssCurrentPage.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.tssCurrentPage.Name = "tssCurrentPage";
            this.tssCurrentPage.Size = new System.Drawing.Size(150, 17);
            // 
            // pnBack
            // 
            this.pnBack.AutoScroll = true;
            this.pnBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnBack.BackColor = System.Drawing.SystemColors.Control;
            this.pnBack.Controls.Add(this.ppcPrint);
            this.pnBack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnBack.Location = new System.Drawing.Point(0, 25);
            this.pnBack.Name = "pnBack";
            this.pnBack.Size = new System.Drawing.Size(787, 353);
            this.pnBack.TabIndex = 7;
            // 
            // ppcPrint
            // 
            this.ppcPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ppcPrint.Location = new System.Drawing.Point(0, 0);
            this.ppcPrint.Name = "ppcPrint";
            this.ppcPrint.Size = new System.Drawing.Size(787, 353);
            this.ppcPrint.TabIndex = 0;
            this.ppcPrint.Click += new System.EventHandler(this.ppcPrint_Click);
            this.ppcPrint.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ppcPrint_MouseMove);
            // 
            // ILPreview
            // 
            this.ILPreview.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILPreview.ImageStream")));
            this.ILPreview.TransparentColor = System.Drawing.Color.Transparent;
            this.ILPreview.Images.SetKeyName(0, "");
            this.ILPreview.Images.SetKeyName(1, "");
            this.ILPreview.Images.SetKeyName(2, "");
            this.ILPreview.Images.SetKeyName(3, "");
            this.ILPreview.Images.SetKeyName(4, "");
            this.ILPreview.Images.SetKeyName(5, "11.bmp");
            this.ILPreview.Images.SetKeyName(6, "12.bmp");
            this.ILPreview.Images.SetKeyName(7, "13.bmp");
            this.ILPreview.Images.SetKeyName(8, "14.bmp");
            this.ILPreview.Images.SetKeyName(9, "15.bmp");
            this.ILPreview.Images.SetKeyName(10, "16.bmp");
            this.ILPreview.Images.SetKeyName(11, "17.bmp");
            // 
            // TOLAPPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(787, 400);
            this.Controls.Add(this.pnBack);
            this.Controls.Add(this.ssStatusBar);
            this.Controls.Add(this.tsMain);
            this.Name = "TOLAPPreview";
            this.Text = "Предпросмотр";
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ssStatusBar.ResumeLayout(false);
            this.ssStatusBar.PerformLayout();
            this.pnBack.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Вывод предпросмотра в отдельном окне
        /// </summary>
        /// <param name="olapExport">OLAP export</param>
        public static void Show(TOLAPExportBase olapExport)
        {
            // The constructor needs the export object to have a grid, because the export menu is
            // built from that grid's allowed formats.
            TOLAPPreview p = new TOLAPPreview(olapExport);
            // Shown modally, so the call returns only after the preview window is closed.
            p.ShowDialog();
        }
        #endregion
    }
}
