/*
 * Turns one grid cell into a positioned export cell. The constructors work out where the cell
 * falls in the exported layout and, when a clipping rectangle is given, whether only part of it
 * lies inside. Init then picks a view, builds its text, lets the export hooks adjust it and
 * measures it. A cell created at any position other than its top-left anchor keeps no grid cell
 * and counts as Empty. Width and Height are read from the shared column width and row height
 * tables, summed across the spanned columns or rows.
 */
namespace SydeMex.CyriTia.WPF
{
    using System.Drawing;
    using System.Runtime.CompilerServices;

    using SydeMex.CyriTia.WPF.Export;

    using System.Windows.Controls;
    using System.Windows;

    using TCellType = SydeMex.CyriTia.WPF.Common.TCellType;

    internal abstract class TCell : TGlyph
    {
        /// <summary>
        /// The grid cell this export cell shows; stays null when the cell is not created at its
        /// anchor.
        /// </summary>
        internal ICell _Cell;
        /// <summary>
        /// Col and Row are positions in the export layout: the grid position minus the ADeltaX and
        /// ADeltaY offsets.
        /// </summary>
        private int _Col;
        private int _ColSpan;
        /// <summary>
        /// Size table used by Width and Height; falls back to the exporter's own table when none is
        /// passed.
        /// </summary>
        private TCells2Dim _Cells2Dim;
        private TCellView _CellView;
        private int _Row;
        private int _RowSpan;
        /// <summary>
        /// Grid-space rectangle of the cell's span, or of the part inside the clipping rectangle
        /// when that rectangle cut the cell; Init compares its top-left with the requested
        /// position.
        /// </summary>
        private Rectangle RectCut;
        /// <summary>
        /// Portion means the cell was cut. PortionUP and PortionDOWN say whether part of it lies
        /// before or after the rectangle, and Init adds "... " or "  ..." to the text for them.
        /// </summary>
        private bool _Portion;
        private bool _PortionDOWN;
        private bool _PortionUP;
        /// <summary>
        /// Required text width returned by TExportBase.MeasureReqWidth.
        /// </summary>
        internal int BestWidthText;
        /// <summary>
        /// Indent level copied from member cells, 0 for all others.
        /// </summary>
        internal int IndentVal;

        /// <summary>
        /// Fills the cell only if ACell is non-null and the requested position equals RectCut's
        /// top-left; for axis zones and the empty cell under the left members, the cell's own start
        /// must match as well. Otherwise it returns with _Cell and the view null and both spans at
        /// 1. On success the steps run in a fixed order (view, text, export hook, width
        /// measurement, ChangeCell, indent, ChangeCellWidth), so the hook's changes are included in
        /// the measurement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Init(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY)
        {
            _Cell = null;
            this._Col = ACol - ADeltaX;
            this._Row = ARow - ADeltaY;
            this._ColSpan = 1;
            this._RowSpan = 1;
            IChartGridZone Zone = ACell as IChartGridZone;
            if (Zone != null)
                switch (Zone.Zone)
                {
                    case Export.TChartGridZone.gzAxisX:
                    case Export.TChartGridZone.gzAxisY:
                    case Export.TChartGridZone.gzEmptyCellUnderLeftMembers:
                        if (ACell.StartColumn != ACol || ACell.StartRow != ARow)
                            return;
                        if ((RectCut.X != ACol || RectCut.Y != ARow))
                            return;
                        break;
                    default:
                        if (ACell is null)
                            return;
                        if ((RectCut.X != ACol || RectCut.Y != ARow))
                            return;
                        break;
                }
            else
            {
                if (ACell is null)
                    return;
                if ((RectCut.X != ACol || RectCut.Y != ARow))
                    return;
            }

            this._Cell = ACell;

            string Empty1 = this.PortionUP ? "... " : string.Empty;
            string Empty2 = this.PortionDOWN ? "  ..." : string.Empty;

            // Example: a cell over grid columns 3 to 6 cut by a rectangle starting at column 5 has
            // RectCut X 5 and width 2, so ColSpan is 2 and Col is 5 minus ADeltaX.
            if (this.Portion)
            {
                this._ColSpan = this.RectCut.Width;
                this._RowSpan = this.RectCut.Height;
                this._Col = this.RectCut.X - ADeltaX;
                this._Row = this.RectCut.Y - ADeltaY;
            }
            else
            {
                this._ColSpan = ACell.ColSpan;
                this._RowSpan = ACell.RowSpan;
            }

            this._CellView = TCell.GetStandard(ACell, A.Options);
            this._CellView.Text = Empty1 + TCell.GetText(this._Cell, A.OLAPGrid) + Empty2;

            // The export event may change the view before the width is measured.
            if (A.OLAPExport.PresentEventExportCell)
                A.OLAPExport.ExportCell(this, this._CellView);

            // The flag passed is true for every cell that is not a data cell.
            this.BestWidthText = A.MeasureReqWidth(this, !(this._Cell.CellType == TCellType.ctData));
            this.ChangeCell(this);
            this.IndentVal = 0;
            if (ACell.CellType == TCellType.ctMember)
                this.IndentVal = ((IMemberCell)ACell).Indent;

            A.OLAPExport.ChangeCellWidth(this);
        }

        /// <summary>
        /// Hook called after measuring; it is empty here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ChangeCell(TCell ACell)
        {
        }

        /// <summary>
        /// Picks the template view from the options by cell kind: member cells by group, then
        /// total, then plain; data cells by total or plain; level cells use the caption view; any
        /// other kind uses the member view. A clone is returned, and Init then sets its Text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TCellView GetStandard(ICell ACell, TExportOptions AOptions)
        {
            switch (ACell.CellType)
            {
                case TCellType.ctMember:
                    IMemberCell cell = ACell as IMemberCell;
                    if (cell.IsGroup)
                        return AOptions.CellGroupView.Clone();
                    else if (cell.IsTotal)
                        return AOptions.CellMemberTotalView.Clone();
                    else
                        return AOptions.CellMemberView.Clone();
                case TCellType.ctData:
                    IDataCell cell1 = ACell as IDataCell;
                    if (cell1.IsTotal)
                        return AOptions.CellDataTotalView.Clone();
                    return AOptions.CellDataView.Clone();
                case TCellType.ctLevel:
                    return AOptions.CellCaptionView.Clone();
                default:
                    return AOptions.CellMemberView.Clone();
            }
        }
        /// <summary>
        /// Uses the grid's own text for the cell's start position when a grid is given and
        /// GetCellText succeeds; otherwise it uses the cell's Value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetText(ICell ACell, TOLAPGridGeneric AGrid)
        {
            if (!(AGrid is null))
            {
                string str;
                if (AGrid.GetCellText(ACell.StartColumn, ACell.StartRow, out str))
                    return str;
                else
                    return ACell.Value;
            }
            return ACell.Value;
        }
        /// <summary>
        /// Full-cell constructor: RectCut covers the whole span and Portion stays false. A null
        /// ACell returns before Init, which leaves an empty cell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY) : base(A)
        {
            this._Cells2Dim = ACells2Dim is null ? A.Cells2Dim : ACells2Dim;
            this.Portion = false;
            if (ACell is null)
                return;
            this.RectCut = new Rectangle(ACell.StartColumn, ACell.StartRow, ACell.ColSpan, ACell.RowSpan);
            this.Init(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY);
        }
        /// <summary>
        /// Clipping constructor for a region ARect of the grid. ACell must be non-null here,
        /// because its members are read at once. Level cells are never portions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, Rectangle ARect) : base(A)
        {
            this._Cells2Dim = ACells2Dim is null ? A.Cells2Dim : ACells2Dim;
            this._PortionDOWN = false;
            this._PortionUP = false;
            this.RectCut = new Rectangle(ACell.StartColumn, ACell.StartRow, ACell.ColSpan, ACell.RowSpan);
            if (ACell.CellType != TCellType.ctLevel)
            {
                this._Col = ACol - ADeltaX;
                this._Row = ARow - ADeltaY;
                // Example: columns 3 to 6 against an ARect with X 5 and width 6 (Right 11)
                // intersect at columns 5 to 6; PortionUP is true because 3 < 5, and PortionDOWN is
                // false because 6 < 11.
                Rectangle rectangle = Rectangle.Intersect(ARect, this.RectCut);
                this.Portion = !rectangle.IsEmpty;
                this.Portion = this.Portion && rectangle != this.RectCut;
                // The direction of the cut depends on the area: a cell starting inside the fixed
                // columns is judged along rows, any other cell along columns.
                if (ACell.StartColumn < ACell.CellSet.FixedColumns)
                {
                    this.PortionUP = ACell.StartRow < ARect.Top;
                    this.PortionDOWN = ACell.StartRow + ACell.RowSpan - 1 >= ARect.Bottom;
                }
                else
                {
                    this.PortionUP = ACell.StartColumn < ARect.Left;
                    this.PortionDOWN = ACell.StartColumn + ACell.ColSpan - 1 >= ARect.Right;
                }

                // RectCut takes the intersection whenever the rectangle cut the cell, even if the
                // next line clears Portion because the cell extends past neither edge in the
                // checked direction.
                if (this.Portion)
                    this.RectCut = rectangle;
                this.Portion = this.Portion && (this.PortionUP || this.PortionDOWN);
            }
            else
                this.Portion = false;
            this.Init(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY);
        }

        /// <summary>
        /// Gets cell in OLAPGrid
        /// </summary>
        public ICell Cell {[MethodImpl(MethodImplOptions.NoInlining)] get { return this._Cell; } }
        /// <summary>
        /// The resulting number of columns of the cell when it is exporting
        /// </summary>
        public int Col { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Col; } }


        public bool Portion { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Portion; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._Portion = value; } }
        public bool PortionUP { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._PortionUP; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._PortionUP = value; } }
        public bool PortionDOWN { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._PortionDOWN; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._PortionDOWN = value; } }
        /// <summary>
        /// The resulting number of rows of the cell when it is exporting
        /// </summary>
        public int Row { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._Row; } }
        /// <summary>
        /// The resulting number of rows spanned of the cell when it is exporting
        /// </summary>
        public int RowSpan { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._RowSpan == 0 ? 1 : this._RowSpan; } }
        /// <summary>
        /// The resulting number of columns spanned of the cell when it is exporting
        /// </summary>
        public int ColSpan { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._ColSpan; } }
        /// <summary>
        /// Gets the cell's text
        /// </summary>
        public string Text
        {
            // Returns a single space when there is no grid cell, and an empty string when there is
            // a cell but no view.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this._Cell is null)
                    return " ";
                if (this._CellView is null)
                    return string.Empty;
                return this.View.Text;
            }
        }
        /// <summary>
        /// Gets the cells view
        /// </summary>
        public TCellView View { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._CellView; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._CellView = value; } }
        /// <summary>
        /// Gets a flag of existing cell
        /// </summary>
        public bool Empty { [MethodImpl(MethodImplOptions.NoInlining)] get { return _IsEmpty(); } }

        /// <summary>
        /// True when either the grid cell or its view is missing, as after an Init that returned
        /// early.
        /// </summary>
        bool _IsEmpty()
        {
            return (this._Cell is null) || (this._CellView is null);
        }
        /// <summary>
        /// Gets a cell width
        /// </summary>
        public override int Width
        {
            // Starts from the width of column Col and adds the other spanned columns from the last
            // one backwards, each index clamped to the table, so a span past the end adds the last
            // column again. Example: Col 2, ColSpan 3, widths 10,20,30,40,50 give 30 + 50 + 40 =
            // 120. The sum is also stored in base.Width.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                base.Width = this._Cells2Dim.ColWidths[this.Col];
                int colSpan = this.ColSpan;
                while (colSpan > 1)
                {
                    int ind = this.Col + colSpan-- - 1;
                    TCommon.RestrictInteger(ref ind, 0, this._Cells2Dim.ColWidths.Count - 1);
                    base.Width += this._Cells2Dim.ColWidths[ind];
                }
                return base.Width;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.Width = value; }
        }
        /// <summary>
        /// Gets a cell height
        /// </summary>
        public override int Height
        {
            // Same summation over RowHeights for the spanned rows, starting at Row and clamping
            // each extra index.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                base.Height = this._Cells2Dim.RowHeights[this.Row];
                int rowSpan = this.RowSpan;
                while (rowSpan > 1)
                {
                    int ind = this.Row + rowSpan-- - 1;
                    TCommon.RestrictInteger(ref ind, 0, this._Cells2Dim.RowHeights.Count - 1);
                    base.Height += this._Cells2Dim.RowHeights[ind];
                }
                return base.Height;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { base.Height = value; }
        }
    }
    /// <summary>
    /// Generic form that constrains the grid type; both constructors pass their arguments straight
    /// to TCell.
    /// </summary>
    internal abstract class TCell<T> : TCell 
        where T : TOLAPGridGeneric
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY) : base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, Rectangle ARect) : base(ACells2Dim, A, ACell, ACol, ARow, ADeltaX, ADeltaY, ARect)
        {
        }


    }
}
