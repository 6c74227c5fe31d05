/*
 * Wraps a cell set so that cells can be read by column and row. It also keeps a hashtable, which
 * Clear empties whenever it replaces the cell set.
 */
using System.Collections;
using System.Data.OleDb;
using System.Data.Common;
using System.Windows.Controls;
using RowDefinition= System.Windows.Controls.RowDefinition;

namespace SydeMex.CyriTia.WPF
{
    internal class THashICells
    {
        #region Fields

        private Hashtable _Hashtable;
        private ICellSet _CellSet;

        #endregion

        #region Methods

        public THashICells()
        {
            _Hashtable = new Hashtable();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads straight through to the current cell set. setCellSet or Clear must supply one
        /// first, because the field starts as null.
        /// </summary>
        public ICell this[int ACol, int ARow] { get { return _CellSet.Cells(ACol, ARow); } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Empties the hashtable before switching to the new cell set.
        /// </summary>
        public void Clear(ICellSet ACellSet)
        {
            _Hashtable.Clear();
            setCellSet(ACellSet);
        }

        #endregion

        #region Internal Methods

        public void setCellSet(ICellSet ACellSet)
        {
            _CellSet = ACellSet;
        }

        #endregion
    }
}
