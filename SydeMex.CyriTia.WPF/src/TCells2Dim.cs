/*
 * A grid of layout cells stored as a list of columns, each column a TCells1Dim of cells ordered by
 * row. Column widths and row heights sit in TIntArrays, each paired with an array of cumulative
 * offsets. FullWidth and FullHeight read the last cumulative entry, and MaximazeCellsSize places
 * every cell from the cumulative arrays, so those arrays must be filled first. RealColToInner and
 * RealRowToInner map a source cell's starting column or row back to its index in this grid.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal class TCells2Dim
    {
        #region TCells2Dim variables

        /// <summary>
        /// The outer index is the column and the inner one the row; RowCount takes the first
        /// column's length as the row count for the whole grid.
        /// </summary>
        private List<TCells1Dim> _List = new List<TCells1Dim>();

        private Point _LocationMain;

        private Point _MainFixed;

        private TIntArray _ColWidths;
        private TIntArray _RowHeights;

        private TIntArray _ColCumul;
        private TIntArray _RowCumul;

        #endregion // TCells2Dim variables

        #region TCells2Dim properties

        public Point LocationMain
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _LocationMain; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _LocationMain = value; }
        }

        public Point MainFixed
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _MainFixed; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _MainFixed = value; }
        }

        internal TIntArray ColWidths
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _ColWidths; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _ColWidths = value; }
        }

        internal TIntArray RowHeights
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _RowHeights; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _RowHeights = value; }
        }

        internal TIntArray ColCumul
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _ColCumul; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _ColCumul = value; }
        }

        internal TIntArray RowCumul
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return _RowCumul; }
            [MethodImpl( MethodImplOptions.NoInlining )] set { _RowCumul = value; }
        }

        #endregion // TCells2Dim properties

        #region TCells2Dim constructor

        [MethodImpl( MethodImplOptions.NoInlining )]
        public TCells2Dim()
        {
            // All four arrays start empty; FullWidth and FullHeight need at least one entry before
            // they are read.
            _ColWidths = new TIntArray( 0 );
            _RowHeights = new TIntArray( 0 );
            _ColCumul = new TIntArray( 0 );
            _RowCumul = new TIntArray( 0 );
            _LocationMain = new Point();
        }

        #endregion // TCells2Dim constructor

        #region TCells2Dim methods

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void Add( TCells1Dim ADim )
        {
            _List.Add( ADim );
        }

        public int ColCount { [MethodImpl( MethodImplOptions.NoInlining )] get { return _List.Count; } }

        public int RowCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get
            {
                // With no columns the grid has no rows; otherwise the first column's cell count is
                // used.
                if ( ColCount != 0 )
                    return _List[ 0 ].Count;
                else
                    return 0;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public TCell Cell( int ACol, int ARow ) { return _List[ ACol ][ ARow ]; }

        /// <summary>
        /// The last cumulative column entry is taken as the total width of the grid.
        /// </summary>
        public int FullWidth { [MethodImpl( MethodImplOptions.NoInlining )] get { return _ColCumul[ _ColCumul.Count - 1 ]; } }

        public int FullHeight { [MethodImpl( MethodImplOptions.NoInlining )] get { return _RowCumul[ _RowCumul.Count - 1 ]; } }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal void MaximazeCellsSize()
        {
            foreach ( TCells1Dim dim in _List )
                foreach ( TCell cell in dim )
                {
                    // Each cell's top-left corner comes from the cumulative offsets at its own row
                    // and column, so RowCumul and ColCumul need an entry for every Row and Col
                    // index in use.
                    cell.Top = RowCumul[ cell.Row ];
                    cell.Left = ColCumul[ cell.Col ];
                    cell.Width = cell.Width;
                    cell.Height = cell.Height;
                }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal void Clear()
        {
            _List.Clear();
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal int RealColToInner( int ACol )
        {
            if ( ColCount == 0 || ColCount == 0 )
                return -1;
            int result = 0;
            foreach ( TCells1Dim dim in _List )
            {
                // Only each column's top cell is checked, and columns whose top cell has no source
                // Cell are skipped; if the second column's top cell starts at column 5,
                // RealColToInner(5) returns 1, and with no match the result is -1.
                if ( ( dim[ 0 ].Cell != null ) && ( dim[ 0 ].Cell.StartColumn == ACol ) )
                    return result;
                result++;
            }

            return -1;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        internal int RealRowToInner( int ARow )
        {
            if ( ColCount == 0 || ColCount == 0 )
                return -1;
            int result = 0;
            // Rows are matched in the last column only, comparing each cell's StartRow; the first
            // match gives the row index, and -1 means no cell starts at that row.
            foreach ( TCell cell in _List[ _List.Count - 1 ] )
            {
                if ( ( cell.Cell != null ) && ( cell.Cell.StartRow == ARow ) )
                    return result;
                result++;
            }

            return -1;
        }

        #endregion // TCells2Dim methods
    }

}
