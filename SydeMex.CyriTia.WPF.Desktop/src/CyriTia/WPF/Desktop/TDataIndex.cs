/*
 * Keeps one secondary index of a TDataTable: which columns form its key, a lazily opened file next
 * to the table's data file, and a TIndexTree that stores keys with the addresses of their rows.
 * PutKey and FindKey go through the tree, and FindKey turns an address back into a row with
 * fTable.ReadRow. The tree and the streams share a single FileStream that is reopened read-only or
 * read/write as needed, and CloseFiles drops it. fTable has to be assigned, normally by
 * TDataIndexCollection.Add, before FileName, FindKey, RebuildFieldNames or AddKeyColumns by name
 * or ordinal are used. The IStreamedObject members write and read the definition as tagged values,
 * with the index file's bytes included on request.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;

using SydeMex.CyriTia.WPF.Common;


namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Summary description for TDataIndex.
	/// </summary>
    [Serializable]
    public class TDataIndex : IStreamedObject
	{
		/// <summary>
		/// Name used as the key in TDataIndexCollection's name lookup; empty after ReadStream until
		/// a name tag is read.
		/// </summary>
		string fIndexName;
		internal string fKeyFields;
		/// <summary>
		/// Owning table, which supplies the column list and the data file path; it is not set by
		/// either constructor.
		/// </summary>
		internal TDataTable fTable;
        /// <summary>
        /// Position in the owning collection. It stays -1 until TDataIndexCollection.Add assigns
        /// it, and FileName builds the file extension from it.
        /// </summary>
        internal int fOrdinal = -1;
        /// <summary>
        /// Column ordinals that make up the key, in key order. Duplicates are not rejected.
        /// </summary>
        internal List<int> fKeyColumns = new List<int>();

		// Do not serialize start
        [NonSerialized]
        private TIndexTree fIndexTree;

        /// <summary>
        /// Cached result of FileName. It is built once, so a later change of fOrdinal or of the
        /// table's file name does not rename the file.
        /// </summary>
        [NonSerialized]
        private string fFileName;

        /// <summary>
        /// Single stream shared by ReadStream, WriteStream, Reader and Writer. Replacing or closing
        /// it also drops the reader and writer built on it.
        /// </summary>
        [NonSerialized]
        internal FileStream fStream;
        [NonSerialized]
        internal BinaryWriter fWriter;
        [NonSerialized]
        internal BinaryReader fReader;
        // Do not serialize end

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex()
        {
            // Every instance gets its own tree bound to this index, including instances made empty
            // for deserialization.
            fIndexTree = new TIndexTree(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex(string IndexName)
            : this()
        {
            fIndexName = IndexName;
        }

        /// <summary>
        /// Derived from the table's data file by replacing its extension with ".x" plus the
        /// ordinal; for example "Sales.db" with ordinal 2 gives "Sales.x2".
        /// </summary>
        internal string FileName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (string.IsNullOrEmpty(fFileName))
                    fFileName = Path.ChangeExtension(fTable.DbFileName, ".x" + fOrdinal.ToString());
                return fFileName;
            }
        }

        /// <summary>
        /// Returns a stream that can be written. A stream left open read-only by ReadStream is
        /// closed and replaced, and the reader and writer are cleared so they are not left on the
        /// closed stream.
        /// </summary>
        internal FileStream WriteStream
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // CanWrite is false both for a read-only stream and for one that has already been
                // closed.
                if (fStream != null && !fStream.CanWrite)
                {
                    fStream.Close();
                    fStream = null;
                    fReader = null;
                    fWriter = null;
                }

                // OpenOrCreate creates a missing index file; FileShare.Read still lets other
                // readers open it while this stream holds it.
                if (fStream == null)
                {
                    fStream = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                    fStream.Position = 0;
                }
                return fStream;
            }
        }

        /// <summary>
        /// Opens an existing file read-only if nothing is open. If a read/write stream is already
        /// open it is returned unchanged, and its position is not reset.
        /// </summary>
        internal FileStream ReadStream
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (fStream == null)
                {
                    fStream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    fStream.Position = 0;
                }
                return fStream;
            }
        }

        /// <summary>
        /// Created on demand over WriteStream, so asking for the writer may reopen the file for
        /// writing.
        /// </summary>
        internal BinaryWriter Writer
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (fWriter == null)
                    fWriter = new BinaryWriter(WriteStream);
                return fWriter;
            }
        }

        /// <summary>
        /// Created on demand over ReadStream; it is cleared whenever WriteStream or CloseFiles
        /// replaces the underlying stream.
        /// </summary>
        internal BinaryReader Reader
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (fReader == null)
                    fReader = new BinaryReader(ReadStream);
                return fReader;
            }
        }
		/// <summary>
		/// Adds new key to the index tree.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void PutKey(String Key, uint RowAddress)
		{
            fIndexTree.Insert(Key, RowAddress);
		}
        

		/// <summary>
		/// Locates a row using appropriate index. The index work is elaborate, so for optimization 
		/// we are using workarroud using processing index keys directly.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal TDataRow FindKey(string Key)
        {
            // The tree is activated lazily, which loads its pages from the index file before the
            // first lookup.
            if (!fIndexTree.Active)
                fIndexTree.Active = true;

            TBookmark Address;
            // On a hit the bookmark's fValue is the row address that was stored by PutKey; a miss
            // returns null and no row is read.
            if (fIndexTree.LocateKey(Key, out Address))
                return fTable.ReadRow(Address.fValue);
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RebuildFieldNames()
        {
            // Joins the names of the key columns with Info.rsFieldSeparator; for example ordinals
            // [0, 2] naming "Year" and "Region" give "Year" + separator + "Region". An empty key
            // list leaves "".
            fKeyFields = "";
            TDataColumn Column;
            foreach (int ordinal in fKeyColumns)
            {
                Column = fTable.fColumns[ordinal];
                // The first name gets no separator in front of it, so separators appear only
                // between names.
                if (fKeyFields == "")
                    fKeyFields = Column.ColumnName;
                else
                    fKeyFields = fKeyFields + Info.rsFieldSeparator + Column.ColumnName;
            }
        }

		/// <summary>
		/// CLose all index streams, delete all the index files and reset all index records
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void TruncateAllRows()
		{
			// It's needed to close the file in case the file is opened 
            try
            {
                // The stream is closed first so that the file is not held open when it is deleted.
                // Errors from closing or deleting are ignored.
                CloseFiles();
                if (File.Exists(FileName))
                    File.Delete(FileName);
            }
            catch { }
            // Runs whether or not the delete succeeded, so the in-memory tree is always emptied.
            fIndexTree.Reset();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ResetIndex()
        {
            fIndexTree.Reset();
        }

		/// <summary>
		/// Activates the IndexTree. If it was not active, calling this method forces it to read its 
		/// records from the page tree file
		/// </summary>
        internal bool Active
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fIndexTree.Active;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                fIndexTree.Active = value;
                // Turning the index off also releases the file handle; turning it on leaves the
                // stream for the tree to open.
                if (!value)
                    CloseFiles();                
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            if (fKeyColumns != null)
                fKeyColumns.Clear();
            // KeyFields returns null from here on, not "", until RebuildFieldNames runs again.
            fKeyFields = null;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CloseFiles()
        {
            // Only the stream is closed. The reader and writer are just dropped, because they wrap
            // this same stream.
            if (fStream != null)
            {
                fStream.Close();
                fStream = null;
            }
            fWriter = null;
            fReader = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Flush()
        {
            fIndexTree.Flush();
        }

        /// <summary>
        /// This method adds one of the Index's components into a new index key after its name
        /// </summary>
        /// <param name="KeyFields">Field name to be added into Index's key</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(string KeyFields)
        {
            TDataColumn Column;

            int index = 0;
            // ExtractWord moves index forward and returns an empty or null word once the list is
            // used up, which ends the loop.
            string KeyField = Info.ExtractWord(KeyFields, ref index);
            while (!string.IsNullOrEmpty(KeyField))
            {
                Column = fTable.fColumns[KeyField];
                // An unknown column name stops processing with OlapCubeException; ordinals added
                // before it stay in fKeyColumns.
                if (Column == null)
                    throw new OlapCubeException(string.Format(OLAPRes.rsecFieldNotFound, fTable.TableName, KeyField));
                // Only the ordinal is stored. fKeyFields is not updated here; RebuildFieldNames
                // builds it from fKeyColumns.
                fKeyColumns.Add(Column.fOrdinal);
                KeyField = Info.ExtractWord(KeyFields, ref index);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(TDataColumn DataColumn)
        {
            if (DataColumn != null)
            {
                fKeyColumns.Add(DataColumn.fOrdinal);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(List<TDataColumn> Columns)
        {
            if (Columns == null)
                return;
            TDataColumn Column;
            for (int i = 0; i < Columns.Count; i++)
            {
                Column = Columns[i];
                if (Column != null)
                {
                    fKeyColumns.Add(Column.fOrdinal);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(List<int> Columns)
        {
            if (Columns == null)
                return;
            TDataColumn Column;
            for (int i = 0; i < Columns.Count; i++)
            {
                // Each ordinal is looked up in the table and the column's own fOrdinal is stored;
                // ordinals that yield no column are skipped.
                Column = fTable.fColumns[Columns[i]];
                if (Column != null)
                {
                    fKeyColumns.Add(Column.fOrdinal);
                }
            }
        }

		/// <summary>
		/// Returns the index name
		/// </summary>
        public string IndexName
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				return fIndexName;
			}
		}

		/// <summary>
		/// Returns the field names that comprise the index.
		/// </summary>
        public string KeyFields
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				return fKeyFields;
			}
		}


        /// <summary>
        /// Returns Parent Table
        /// </summary>
        public TDataTable Table
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fTable;
            }
        }

        /// <summary>
        /// Returns ordinal index within parent table's Indices collection
        /// </summary>
        public int Ordinal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fOrdinal;
            }
        }

        /// <summary>
        /// Returns collection of Key Columns by their ordinals (order that defines the index).
        /// </summary>
        public List<int> KeyColumns
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return fKeyColumns;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // options is read as a boolean that says whether to include the index data. A null
            // value means no data, and any other non-bool value throws on the cast.
            bool IncludeData = options != null && (bool)options;
            TStreamUtils.WriteTag(writer, Tags.tsIndexItem);

            TStreamUtils.WriteTag(writer, Tags.tsIndexName);
            TStreamUtils.WriteString(writer, fIndexName);

            TStreamUtils.WriteTag(writer, Tags.tsIndexOrdinal);
            TStreamUtils.WriteInt32(writer, fOrdinal);

            // Each key column is written as its own tag and value pair, so ReadStream rebuilds the
            // list in the same order.
            for (int i = 0; i < fKeyColumns.Count; i++)
            {
                TStreamUtils.WriteTag(writer, Tags.tsIndexKeyColumn);
                TStreamUtils.WriteInt32(writer, fKeyColumns[i]);
            }

            // Copies the index file through ReadStream, so the file must already exist when the
            // data is requested.
            if (IncludeData)
            {
                TStreamUtils.WriteStream(writer, ReadStream, Tags.tsIndexDataStream);
            }
            TStreamUtils.WriteTag(writer, Tags.tsEndOfIndexItem);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tsIndexItem);

            // Name and key columns are reset, so only values present in the stream remain.
            // fOrdinal keeps its old value unless an ordinal tag is read.
            fIndexName = "";
            fKeyColumns.Clear();
            
            bool done = false;
            while (!done)
            {
                Tags tag = TStreamUtils.ReadTag(reader);
                switch (tag)
                {
                    case Tags.tsIndexName:
                        fIndexName = TStreamUtils.ReadString(reader);
                        break;
                    case Tags.tsIndexOrdinal:
                        fOrdinal = TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.tsIndexKeyColumn:
                        int ordinal = TStreamUtils.ReadInt32(reader);
                        fKeyColumns.Add(ordinal);
                        break;

                    // Needs fTable and its dataset already set, because the working directory and
                    // the file path both come from the table.
                    case Tags.tsIndexDataStream:
                        fTable.fDataSet.fWorkingDirectory.CreateDatasetDirectory();
                        // WriteStream opens or creates the index file. It is truncated to zero
                        // length and rewound before the saved bytes are copied in, so no old
                        // content remains after them.
                        FileStream Stream = WriteStream;
                        Stream.SetLength(0);
                        Stream.Seek(0, SeekOrigin.Begin);
                        TStreamUtils.ReadStream(reader, Stream);
                        Stream.Flush();
                        break;

                    case Tags.tsEndOfIndexItem:
                        // Field names are derived only once the end tag is reached, after all key
                        // column tags have been read.
                        RebuildFieldNames();
                        done = true;
                        break;

                    // Unknown tags have their values skipped, so the reader can step over values
                    // written by other writers.
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
	}
}
