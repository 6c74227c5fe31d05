/*
 * Turns an OLAP grid's cell set into a sized mini-grid of export cells, lays it out as a
 * composition of pages, and passes pages, rows and cells to virtual hooks that each export format
 * overrides. ExportTo(Stream) stores the target stream and runs Export. Export first calls
 * ExportBegin, which builds the mini-grid over the selection and composes it with a compositor
 * chosen by runtime type and page-break mode. It then calls ExportPrefix, ExportProcessing,
 * ExportEnd (writing through Export(Composition), then EndUpdate) and ExportSuffix. The overload
 * taking a ready mini-grid and composition skips ExportBegin, switches to multi-page mode and
 * returns the page streams that derived writers fill. Column widths and row heights come from text
 * measured through a cached Graphics, are merged with an earlier mini-grid, and are then turned
 * into running offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF.Common;
using System.IO;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Implements base functionality needed to export data
    /// from <see cref="TOLAPGridGeneric">TOLAPGridGeneric</see>
    /// and similar grids(which filled with a result set) to different file format
    /// </summary>
    internal class TExportBase : Control, IDisposable
    {
        /// <summary>
        /// The public constructor sets _Grid and _OLAPGrid to the same grid; InitMiniGrid reads
        /// cells through the first and inserts added cells through the second.
        /// </summary>
        private TOLAPGridGeneric _Grid;
        private TOLAPGridGeneric _OLAPGrid;
        /// <summary>
        /// Taken once from the grid in the constructor; it supplies the row, column and fixed
        /// counts that InitMiniGrid clips the selection against.
        /// </summary>
        private ICellSet _CellSet;
        /// <summary>
        /// The current main mini-grid, set by ExportBegin or ExportOnReadyData; MaximazeCellsSize
        /// merges other mini-grids into it or from it.
        /// </summary>
        private TCells2Dim _Cells2Dim;
        private TOLAPExportBase _OLAPExport;

        /// <summary>
        /// Created from this control on the first MeasureString call and reused for every later
        /// measurement.
        /// </summary>
        private Graphics _Graphics;
        /// <summary>
        /// Output target for derived writers; ExportTo(Stream) sets it, and in multi-page mode the
        /// text writer replaces it with a new MemoryStream for each page.
        /// </summary>
        protected Stream _stream;

        private TComposition _composition;
        private bool _ItsMultiPageExport;
        /// <summary>
        /// Per-page output streams; ExportTo(TCells2Dim, TComposition) creates a new list on every
        /// call and returns it.
        /// </summary>
        protected List<Stream> _ListStreams;

        /// <summary>
        /// Only member and level cells are indented, by IndentOfCell times the step, and a step of
        /// 0 falls back to OptionsPDF.Indent; e.g. depth 2 with a step of 10 gives 20 before
        /// conversion to dots. All other cell types return 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int GetIndentFor(TCell ACell, int arg = 0)
        {
            if (ACell.Cell.CellType == TCellType.ctMember || ACell.Cell.CellType == TCellType.ctLevel)
            {
                if (arg == 0)
                    arg = OLAPExport.OptionsPDF.Indent;
                int Indent = ACell.Cell.IndentOfCell() * arg;
                Indent = Convert.ToInt32(TExportCommon.UnitsToDot(Indent, TMeasureUnits.muDot));
                return Indent;                    
            }
            else
                return 0;
        }

        internal TOLAPGridGeneric Grid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Grid; }
        }

        internal TOLAPGridGeneric OLAPGrid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _OLAPGrid; }
        }

        internal ICellSet CellSet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CellSet; }
        }

        internal TCells2Dim Cells2Dim
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Cells2Dim; }
        }
        
        /// <summary>
        /// Text writers encode through this property, which falls back to UTF-8 when no export
        /// owner is set.
        /// </summary>
        public Encoding Encoding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_OLAPExport != null)
                    return _OLAPExport.Encoding;
                else
                    return (Encoding.UTF8);
            }
        }
        
        internal TExportOptions Options
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _OLAPExport.Options; }
        }

        public TOLAPExportBase OLAPExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [DebuggerStepThrough]
            get { return this._OLAPExport; }
        }

        /// <summary>
        /// _GraphicsUnit, Display by default, is applied as PageUnit before each measurement.
        /// </summary>
        public TMeasureUnits Units = TMeasureUnits.muDot;
        internal GraphicsUnit _GraphicsUnit = GraphicsUnit.Display;

        /// <summary>
        /// Creates a placeholder composition; ExportBegin replaces it, and ExportOnReadyData
        /// overwrites it with the caller's composition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TExportBase()
        {
            Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TExportBase(TOLAPGridGeneric AGrid, TOLAPExportBase AOLAPExport) :
            this()
        {
            _Grid = AGrid;
            _OLAPGrid = AGrid;
            _CellSet = AGrid.CellSetInterface;
            _OLAPExport = AOLAPExport;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Init()
        {
            _composition = new TComposition(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual Size MeasureString(TCell ACell, int AWidth)
        {
            return MeasureString(ACell.Text, ACell.View.Font, AWidth);
        }

        /// <summary>
        /// Measures text wrapped to AWidth. PageUnit is reset on every call because the Graphics
        /// object is shared, and SizeF.ToSize truncates the fractional part.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual Size MeasureString(string AText, Font AFont, int AWidth)
        {
            if (_Graphics == null)
                _Graphics = this.CreateGraphics();

            _Graphics.PageUnit = _GraphicsUnit;
            return _Graphics.MeasureString(AText, AFont, AWidth).ToSize();
        }

        /// <summary>
        /// Does nothing in this class; TExportToText overrides it to open a file and route the work
        /// to ExportTo(Stream).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExportTo(string AFileName)
        {	}
                
        /// <summary>
        /// The stream is stored before Export runs because the derived write hooks send their
        /// output to _stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ExportTo(Stream AStream)
        {
            _stream = AStream;
            Export();
        }

        internal TComposition Composition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _composition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _composition = value; }
        }

        /// <summary>
        /// Builds the mini-grid for Options.Selection anchored at the origin, then composes it.
        /// Only TExportToPDF and its subclasses get a page-breaking compositor: pbColumns selects
        /// TCompPagesInLine, pbRows selects TCompPagesInCols, and any other mode throws. Every
        /// other exporter puts everything on one page through TCompOncePage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportBegin()
        {
            // Until this call returns, Cells2Dim still holds the previous mini-grid (null on a
            // first export), and that is what MaximazeCellsSize compares against inside
            // InitMiniGrid.
            _Cells2Dim = InitMiniGrid(Options, Options.Selection, new Point[] { Point.Empty });

            _composition = new TComposition(this);
            Composition.OnChanged += this.composition_OnChanged;
            Composition.BeginUpdate();
            var tp1 = this.GetType();
            var tp2 = typeof(TExportToPDF);
            if (tp1 == tp2 || tp1.IsSubclassOf(tp2))
            {
                switch (Options.PageBreakeMode)
                {
                    case TPageBreakMode.pbColumns:
                        Composition.Compositor = new TCompPagesInLine(Composition); break;
                    case TPageBreakMode.pbRows:
                        Composition.Compositor = new TCompPagesInCols(Composition); break;
                    default:
                        throw new Exception("Unexcepted TPageBreakeMode value!");
                }
            }
            else
                Composition.Compositor = new TCompOncePage(Composition);
            Composition.Compose();
        }

        /// <summary>
        /// Writes the composed output through Export(Composition) before EndUpdate closes the
        /// update that ExportBegin opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExportEnd()
        {
            Export(Composition);
            Composition.EndUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportProcessing()
        {
        }

        /// <summary>
        /// ExportBegin must build Cells2Dim and the composition before the prefix, the processing
        /// and the page writing done in ExportEnd; the suffix runs last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Export()
        {
            ExportBegin();
            ExportPrefix();
            ExportProcessing();
            ExportEnd();
            ExportSuffix();
        }

        public bool ItsMultiPageExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ItsMultiPageExport; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { _ItsMultiPageExport = value; }
        }

        /// <summary>
        /// Entry point for a mini-grid that is already built and composed. The list is recreated
        /// here, so each call returns only its own page streams.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<Stream> ExportTo(TCells2Dim ACells2Dim, TComposition AComposition)
        {
            _ListStreams = new List<Stream>();
            ExportOnReadyData(ACells2Dim, AComposition);
            return _ListStreams;
        }

        /// <summary>
        /// Runs the same sequence as Export minus ExportBegin, so neither InitMiniGrid nor Compose
        /// runs here. The flag is set first so that page writers produce one stream per page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ExportOnReadyData(TCells2Dim ACells2Dim, TComposition AComposition)
        {
            ItsMultiPageExport = true;

            _Cells2Dim = ACells2Dim;
            _composition = AComposition;

            ExportPrefix();
            ExportProcessing();
            ExportEnd();
            ExportSuffix();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportPrefix()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportSuffix()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void Export(TComposition AComposition)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportPage(TPage APage)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportRow(TRow ARow)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ExportCell(TCell ACell)
        { }

        /// <summary>
        /// Builds a column-major TCells2Dim for ARect, where an empty rectangle means all data
        /// cells. Row-caption columns and column-caption rows are added when the options ask for
        /// them, and the result is then sized. ALocation[0] becomes LocationMain and the merge
        /// offset; an optional ALocation[1] sets MainFixed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TCells2Dim InitMiniGrid(TExportOptions eo, Rectangle ARect, params Point[] ALocation)
        {
            TCells2Dim Cells2D = new TCells2Dim();
            // Points the shared cell accessor at this grid's cell set before ICells is indexed
            // below.
            OLAPExport.ICells.setCellSet(Grid.CellSetInterface);
            Cells2D.LocationMain = ALocation[0];
            if (ALocation.Length > 1)
                Cells2D.MainFixed = ALocation[1];

            Rectangle r;
            int cc = CellSet.ColumnCount;
            int rc = CellSet.RowCount;

            // Clips the selection with TCommon.RestrictInteger: X and Y are bounded by the fixed
            // counts and the totals, width and height by 0 and the data counts. cc and rc then
            // count the fixed cells plus the selection.
            if (!ARect.IsEmpty)
            {
                r = ARect;
                int ic = r.X;
                TCommon.RestrictInteger(ref ic, this.CellSet.FixedColumns, this.CellSet.ColumnCount);
                r.X = ic;

                ic = r.Y;
                TCommon.RestrictInteger(ref ic, this.CellSet.FixedRows, this.CellSet.RowCount);
                r.Y = ic;

                ic = r.Width;
                TCommon.RestrictInteger(ref ic, 0, this.CellSet.ColumnCount - this.CellSet.FixedColumns);
                r.Width = ic;

                ic = r.Height;
                TCommon.RestrictInteger(ref ic, 0, this.CellSet.RowCount - this.CellSet.FixedRows);
                r.Height = ic;

                cc = r.Width + this.CellSet.FixedColumns;
                rc = r.Height + this.CellSet.FixedRows;
            }
            else
            {
                // Empty selection covers every data cell; e.g. 10 columns with 2 fixed give r.X 2
                // and width 8, while cc stays 10.
                r = new Rectangle(this.CellSet.FixedColumns, this.CellSet.FixedRows, this.CellSet.ColumnCount, this.CellSet.RowCount);
                r.Width -= this.CellSet.FixedColumns;
                r.Height -= this.CellSet.FixedRows;
            }

            // Caption columns or rows are removed from the counts when they are not printed, e.g.
            // cc 10 becomes 8.
            if (!eo.PrintRowCaptions)
                cc -= this.CellSet.FixedColumns;
            if (!eo.PrintColCaptions)
                rc -= this.CellSet.FixedRows;

            Cells2D.ColWidths = new TIntArray(cc);
            Cells2D.RowHeights = new TIntArray(rc);
            int i;
            // Every column starts at DefaultCellWidth and every row at DefaultCellHeight, or at 32
            // and 10 when Options is missing or the default is not positive. InitCellsSize only
            // grows these values.
            for (i = 0; i < cc; i++)
            {
                if (Options != null && Options.DefaultCellWidth > 0)
                    Cells2D.ColWidths.Add(Options.DefaultCellWidth);
                else
                    Cells2D.ColWidths.Add(32);
            }

            for (i = 0; i < rc; i++)
            {
                if (Options != null && Options.DefaultCellHeight > 0)
                    Cells2D.RowHeights.Add(Options.DefaultCellHeight);
                else
                    Cells2D.RowHeights.Add(10);
            }

            TCells1Dim Cells = null;
            ICell Cell = null;
            TCell cell1 = null;

            // p is the offset passed to GetCell: the selection origin minus the fixed counts, or
            // the origin itself when captions are skipped. E.g. r.X 5 with 2 fixed columns gives
            // p.X 3 with row captions and 5 without.
            Point p = new Point(r.X - this.CellSet.FixedColumns, r.Y - this.CellSet.FixedRows);
            if (!eo.PrintRowCaptions)
                p.X += this.CellSet.FixedColumns;
            if (!eo.PrintColCaptions)
                p.Y += this.CellSet.FixedRows;

            Rectangle TopLeftFixedRect;
            int j;
            TCell tcell = null;
            // Row-caption columns come first. Each fixed column gets the fixed-row header cells
            // when column captions print, then its cells for the selected rows, built against
            // TopLeftFixedRect.
            if (eo.PrintRowCaptions)
            {
                TopLeftFixedRect = new Rectangle(0, r.Top, this.CellSet.FixedColumns, r.Height);
                TopLeftFixedRect.Y = r.Top;
                for (i = 0; i < this.CellSet.FixedColumns; i++)
                {
                    Cells = new TCells1Dim();
                    if (eo.PrintColCaptions)
                        for (j = 0; j < this.CellSet.FixedRows; j++)
                        {
                            tcell = GridG.InstanceFabrica.GetCell(Cells2D, this, OLAPExport.ICells[i, j], i, j, 0, 0);
                            Cells.Add(tcell);
                        }
                    for (j = r.Top; j < r.Bottom; j++)
                    {
                        Cell = OLAPExport.ICells[i, j];
                        cell1 = GridG.InstanceFabrica.GetCell(Cells2D, this, Cell, i, j, 0, p.Y, TopLeftFixedRect);
                        Cells.Add(cell1);
                    }
                    Cells2D.Add(Cells);
                }
            }

            // Then one column per selected grid column: fixed-row caption cells built with
            // TopFixedRect if captions print, followed by the data cells.
            Rectangle TopFixedRect = new Rectangle(r.Left, 0, r.Width, this.CellSet.FixedRows);
            for (i = r.Left; i < r.Right; i++)
            {
                Cells = new TCells1Dim();
                if (eo.PrintColCaptions)
                    for (j = 0; j < this.CellSet.FixedRows; j++)
                    {
                        ICell Cell1 = OLAPExport.ICells[i, j];
                        TCell cell = GridG.InstanceFabrica.GetCell(Cells2D, this, Cell1, i, j, p.X, 0, TopFixedRect);
                        Cells.Add(cell);
                    }
                for (int j1 = r.Top; j1 < r.Bottom; j1++)
                {
                    ICell Cell1 = OLAPExport.ICells[i, j1];
                    TCell Cell2 = GridG.InstanceFabrica.GetCell(Cells2D, this, Cell1, i, j1, p.X, p.Y);
                    Cells.Add(Cell2);
                }
                Cells2D.Add(Cells);
            }

            // Sizing order: measure the cells, let the grid insert its added cells, merge with the
            // main grid, then compute running offsets from the final sizes.
            InitCellsSize(Cells2D);

            OLAPGrid.InstanceFabrica.InsertAddingCells(Cells2D);

            MaximazeCellsSize(ALocation[0], Cells2D, false);
            
            InitCumulData(Cells2D);

            return Cells2D;
        }

        private TOLAPGridGeneric GridG
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.Grid; }
        }

        /// <summary>
        /// Merges sizes between ACells and the stored main grid Cells2Dim, and does nothing when
        /// they are the same object or no main grid exists. Indices past MainFixed are shifted by
        /// ALoc; e.g. MainFixed.X 1 and ALoc.X 4 map column 3 to main column 7, while column 1
        /// stays at 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MaximazeCellsSize(Point ALoc, TCells2Dim ACells, bool BigToSmall)
        {
            if (!Object.ReferenceEquals(ACells, Cells2Dim) && Cells2Dim != null)
            {
                int i, j;
                for (i = 0; i < ACells.ColCount; i++)
                    for (j = 0; j < ACells.RowCount; j++)
                        if (BigToSmall && Grid.CellsetMode == TCellsetMode.cmGrid)
                        {
                            // With BigToSmall in grid mode, ACells grows to at least the main
                            // grid's sizes at the shifted indices.
                            int AdditionWidth = (i > ACells.MainFixed.X) ? ALoc.X : 0;
                            ACells.ColWidths[i] = Math.Max(ACells.ColWidths[i], Cells2Dim.ColWidths[i + AdditionWidth]);

                            int AdditionHeight = (j > ACells.MainFixed.Y) ? ALoc.Y : 0;
                            ACells.RowHeights[j] = Math.Max(ACells.RowHeights[j], Cells2Dim.RowHeights[j + AdditionHeight]);

                            TCell gcell = ACells.Cell(i, j);
                            gcell.Height = gcell.Height;
                        }
                        else
                        {
                            // In every other case the main grid grows to at least ACells' sizes,
                            // and ACells.LocationMain is set to ALoc.
                            TCell gcell = ACells.Cell(i, j);
                            ACells.LocationMain = ALoc;
                            if (i > ACells.MainFixed.X)
                                Cells2Dim.ColWidths[i + ALoc.X] = Math.Max(Cells2Dim.ColWidths[i + ALoc.X], ACells.ColWidths[i]);
                            else
                                Cells2Dim.ColWidths[i] = Math.Max(Cells2Dim.ColWidths[i], ACells.ColWidths[i]);

                            if (j > ACells.MainFixed.Y)
                                Cells2Dim.RowHeights[j + ALoc.Y] = Math.Max(Cells2Dim.RowHeights[j + ALoc.Y], ACells.RowHeights[j]);
                            else
                                Cells2Dim.RowHeights[j] = Math.Max(Cells2Dim.RowHeights[j], ACells.RowHeights[j]);
                        }
            }
        }

        /// <summary>
        /// Works in two passes, widths first, because the wrap width used to measure heights comes
        /// from cell.Width. Non-image cells get 6 of padding and image cells none; the indent adds
        /// IndentVal times OptionsImage.Indent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitCellsSize(TCells2Dim ACells2Dim)
        {
            int Indent = this.OLAPExport.OptionsImage.Indent;
            int i, j;

            for (i = 0; i < ACells2Dim.ColCount; i++)
            {
                int max_width = 0;
                for (j = 0; j < ACells2Dim.RowCount; j++)
                {
                    TCell cell = ACells2Dim.Cell(i, j);
                    int delta = (cell.Cell as IImagable) != null ? 0 : 6;
                    // In chart mode only unspanned cells inside the fixed columns widen the column
                    // by their text. A cell with an image sets both the column width and the
                    // running maximum to the image width.
                    if (this.Grid.CellsetMode == TCellsetMode.cmChart)
                    {
                        if (cell.ColSpan == 1 && cell.Col < this.Grid.CellSet.FixedColumns)
                        {
                            ACells2Dim.ColWidths[i] = Math.Max(ACells2Dim.ColWidths[i], cell.BestWidthText + cell.IndentVal * Indent + delta);
                            max_width = Math.Max(max_width, cell.IndentVal * Indent + cell.BestWidthText + delta);
                        }
                        if ((cell.Cell as IImagable) != null && ((cell.Cell as IImagable).Image != null))
                        {
                            max_width = (cell.Cell as IImagable).Image.Width;
                            ACells2Dim.ColWidths[i] = max_width;
                        }
                    }
                    else
                    {
                        // In other modes unspanned cells widen the column directly, while every
                        // cell, spanned or not, feeds max_width, which is applied after the row
                        // loop. E.g. BestWidthText 50, IndentVal 2, Indent 10 and padding 6 give
                        // 76.
                        if (cell.ColSpan == 1)
                            ACells2Dim.ColWidths[i] = Math.Max(ACells2Dim.ColWidths[i], cell.BestWidthText + cell.IndentVal * Indent + delta);
                        max_width = Math.Max(max_width, cell.IndentVal * Indent + cell.BestWidthText + delta);
                    }
                }
                ACells2Dim.ColWidths[i] = Math.Max(ACells2Dim.ColWidths[i], max_width);
            }
            for (i = 0; i < ACells2Dim.ColCount; i++)
                for (j = 0; j < ACells2Dim.RowCount; j++)
                {
                    TCell cell = ACells2Dim.Cell(i, j);
                    if (!cell.Empty)
                    {
                        // The wrap width is the cell width minus 4 and the indent, but at least 8;
                        // e.g. width 76 with indent 20 gives 52.
                        int WW = cell.Width;
                        WW -= 4;    // магическое число 4 - это для того, что выяснилось, что WW меньше, чем width
                        WW -= cell.IndentVal * Indent;

                        WW = Math.Max(WW, 8);

                        Size Sz = MeasureString(cell, WW);

                        int delta = (cell.Cell as IImagable) != null ? 0 : 6;

                        // A single-row cell needs its text height plus padding above and below. A
                        // spanned cell's height is split evenly over its rows with one padding
                        // each; e.g. height 30 over 3 rows with padding 6 makes each row at least
                        // 16.
                        if (cell.RowSpan == 1)
                            ACells2Dim.RowHeights[j] = Math.Max(ACells2Dim.RowHeights[j], Sz.Height + 2 * delta);
                        else
                        {
                            int summa = Sz.Height / cell.RowSpan;
                            int l;
                            for (l = j; l < j + cell.RowSpan; l++)
                                ACells2Dim.RowHeights[l] = Math.Max(ACells2Dim.RowHeights[l], summa + delta);
                        }
                    }
                }
        }

        /// <summary>
        /// Turns sizes into start offsets plus a closing total, so each list has one more entry
        /// than there are sizes; widths 32 and 40 give ColCumul 0, 32, 72.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitCumulData(TCells2Dim ACells2Dim)
        {
            ACells2Dim.ColCumul = new TIntArray(ACells2Dim.ColWidths.Count);
            ACells2Dim.RowCumul = new TIntArray(ACells2Dim.RowHeights.Count);
            ACells2Dim.ColCumul.Clear();
            ACells2Dim.ColCumul.Capacity = ACells2Dim.ColWidths.Count;
            int s = 0;
            for (int i = 0; i < ACells2Dim.ColWidths.Count; i++)
            {
                ACells2Dim.ColCumul.Add(s);
                s += ACells2Dim.ColWidths[i];
            }
            ACells2Dim.ColCumul.Add(s);

            ACells2Dim.RowCumul.Clear();
            ACells2Dim.RowCumul.Capacity = ACells2Dim.RowHeights.Count;
            s = 0;
            for (int i = 0; i < ACells2Dim.RowHeights.Count; i++)
            {
                ACells2Dim.RowCumul.Add(s);
                s += ACells2Dim.RowHeights[i];
            }
            ACells2Dim.RowCumul.Add(s);
        }

        /// <summary>
        /// Hook for composition changes, subscribed in ExportBegin; it is empty here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void composition_OnChanged(object sender, TEventGlyphChangedArgs e)
        { }

        /// <summary>
        /// Drops the grid and cell-set references, then disposes the underlying control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _Grid = null;
            _CellSet = null;
            base.Dispose();
        }

        /// <summary>
        /// Without wrapping, returns the single-line width. With wrapping it finds the widest
        /// space-separated word. For multi-word text wider than 5 times its height, it also
        /// computes the width of a 5:1 box of the same area, then returns the smaller of that and
        /// the widest word.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int MeasureReqWidth(TCell ACell, bool AWordWrap)
        {
            string S = ACell.Text;
            Size NoWrapPageSz = MeasureString(ACell);

            if (!AWordWrap)
                return NoWrapPageSz.Width;

            float req_proport = 5f;

            string[] words = S.Split(' ');
            int MaxWordWidth = 0;
            Size ws;
            // For a single word the unwrapped measurement is reused instead of measuring again.
            if (words.Length == 1)
            {
                ws = NoWrapPageSz;
                MaxWordWidth = Math.Max(MaxWordWidth, ws.Width);
            }
            else
                for (int i = 0; i < words.Length; i++)
                {
                    ws = MeasureString(words[i], ACell.View.Font, Int32.MaxValue);
                    MaxWordWidth = Math.Max(MaxWordWidth, ws.Width);
                }

            // E.g. a 500 by 20 line has proportion 25, giving sqrt(5*500*20) ≈ 224; with a widest
            // word of 80 the result is 80.
            float PageProportion = NoWrapPageSz.Width * 1f / NoWrapPageSz.Height;
            int wid = MaxWordWidth;

            if (PageProportion > req_proport && words.Length > 1)
                wid = Convert.ToInt32(Math.Sqrt(req_proport * NoWrapPageSz.Width * NoWrapPageSz.Height));

            wid = Math.Min(MaxWordWidth, wid);
            return wid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual Size MeasureString(TCell tCell)
        {
            return MeasureString(tCell, Int32.MaxValue);
        }

        /// <summary>
        /// Fills the PDF page-number format with the 1-based page index as {0} and the page count
        /// as {1}; the third of five pages passes 3 and 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string TextPageNumber(TPage APage)
        {
            return String.Format(OLAPExport.OptionsPDF.PageNumber.Text, this.Composition.IndexOf(APage) + 1, this.Composition.ItemsCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string TextPageTitle()
        {
            return OLAPExport.OptionsPDF.Header.Text;
        }
    }
}
