/*
 * Defines event arguments that give handlers a dataset, the active table, a row to compute fields
 * for, or index definitions. Each class extends its parent, so table, row and index arguments also
 * reach the dataset's tables. Fields are internal, so only code in this assembly can set them;
 * handlers read them through getter-only properties.
 */
using System;
using System.Data;

namespace SydeMex.CyriTia.WPF.Desktop
{
    public class TDatabaseEventArgs : EventArgs
    {
        internal TDataSet fDataSet;
        public TDataSet DataSet
        {
            get
            {
                return fDataSet;
            }
        }

        /// <summary>
        /// Looks the table up by name in the dataset's table collection, so fDataSet must be set
        /// first.
        /// </summary>
        public TDataTable GetTable(String TableName)
        {
            return fDataSet.fTables[TableName];
        }

        /// <summary>
        /// Only the source table's name is used, so a System.Data table maps to the same-named
        /// table here.
        /// </summary>
        public TDataTable GetTable(DataTable SourceTable)
        {
            return fDataSet.fTables[SourceTable.TableName];
        }
    }

    public class TTableEventArgs : TDatabaseEventArgs
    {
        internal TDataTable fActiveTable;
        public TDataTable ActiveTable
        {
            get
            {
                return fActiveTable;
            }
        }

        public bool ThisTable(String TableName)
        {
            // Compares names ignoring case under the current culture; a null active table throws
            // NullReferenceException.
            return String.Compare(TableName, fActiveTable.TableName, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        public bool ThisTable(TDataTable DataTable)
        {
            return String.Compare(DataTable.TableName, fActiveTable.TableName, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        public bool ThisTable(DataTable SourceTable)
        {
            return String.Compare(SourceTable.TableName, fActiveTable.TableName, StringComparison.CurrentCultureIgnoreCase) == 0;
        }
    }

    public class TCalculateFieldArgs : TTableEventArgs
    {
        internal TDataRow fRow;
        public TDataRow Row
        {
            get
            {
                return fRow;
            }
        }
    }

    public class TDefineIndexArgs : TTableEventArgs
    {
        internal TDataIndexCollection fIndexes;
        internal TDataIndex fPrimaryIndex;
        public TDataIndexCollection Indexes
        {
            get
            {
                return fIndexes;
            }
        }

        public TDataIndex PrimaryIndex
        {
            get
            {
                return fPrimaryIndex;
            }
        }
    }
}
