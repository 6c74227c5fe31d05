/*
 * Holds the indices of one TDataTable, both as an ordered list and in a SortedList keyed by index
 * name, so each index can be found by position, by name or by its key columns. Add binds each
 * index to the table and gives it an ordinal equal to its list position, and that ordinal then
 * determines the index's file name. The AddKeyColumns overloads that take a name create the index
 * if it is missing and then pass the column definition on to it. ReadStream rebuilds the whole
 * collection from tagged values, setting the table on each index before that index reads its own
 * data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Summary description for TDataIndexCollection.
	/// </summary>
    [Serializable]
    public class TDataIndexCollection : List<TDataIndex>, IStreamedObject
	{
        /// <summary>
        /// Table assigned to every index added to this collection.
        /// </summary>
        private TDataTable fDataTable;



        /// <summary>
        /// Rebuilds the key field names of all indices.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RebuildFieldNames()
        {
            foreach (TDataIndex Index in this)
                Index.RebuildFieldNames();
        }
        
        /// <summary>
        /// Name lookup kept alongside the list. Add, Clear and ReadStream update both, and calls
        /// made through a List&lt;TDataIndex&gt; reference reach the base methods and bypass this
        /// lookup.
        /// </summary>
        private SortedList<string, TDataIndex> fIndexNameIdx = new SortedList<string, TDataIndex>();


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndexCollection(TDataTable DataTable)
        {
            fDataTable = DataTable;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add (TDataIndex DataIndex)
        {
            if (DataIndex != null)
            {
                DataIndex.fTable = fDataTable;
                // The ordinal is the count before insertion, so indices added in order get 0, 1, 2
                // and so on, matching their list positions.
                DataIndex.fOrdinal = this.Count;
                base.Add(DataIndex);
                // SortedList.Add throws on a null name or on a name that is already present.
                fIndexNameIdx.Add(DataIndex.IndexName, DataIndex);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex Add(string IndexName)
        {
            TDataIndex DataIndex;
            // Returns the existing index for a known name (compared case-sensitively), so repeated
            // calls with the same name never create duplicates.
            if (fIndexNameIdx.TryGetValue(IndexName, out DataIndex))
                return DataIndex;
            Add(DataIndex = new TDataIndex(IndexName));
            return DataIndex;
        }

		/// <summary>
		/// Returns the Index object that lets an application access the index's properties.
		/// </summary>
        public TDataIndex this[string IndexName]
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Returns null early because SortedList.TryGetValue throws on a null key.
                if (string.IsNullOrEmpty(IndexName))
                    return null;
                TDataIndex index;
                if (!fIndexNameIdx.TryGetValue(IndexName, out index))
                    return null;
                return index;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex GetIndex(int index)
        {
            // Uses the base list indexer, which throws for a position outside 0..Count-1.
            return this[index];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex GetIndex(string IndexName)
        {
			return this[IndexName];
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex GetIndexByKeyFields(string KeyFields)
        {
            // Rebuilds the requested names joined by Info.rsFieldSeparator, in the same form
            // RebuildFieldNames produces, so the two strings can be compared directly.
            string Fields = "";

            int index = 0;
            string KeyField = Info.ExtractWord(KeyFields, ref index);
            while (!string.IsNullOrEmpty(KeyField))
            {
                if (Fields == "")
                    Fields = KeyField;
                else
                    Fields = Fields + Info.rsFieldSeparator + KeyField;
                KeyField = Info.ExtractWord(KeyFields, ref index);
            }

            TDataIndex Index;
            for (index = 0; index < this.Count; index++)
            {
                Index = this[index];
                // The comparison ignores case and takes the first match in list order; an index
                // whose fKeyFields is null or in a different column order does not match.
                if (string.Compare(Index.fKeyFields, Fields, true) == 0)
                    return Index;
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TDataIndex GetIndexByKeyFields(TDataColumn Column)
        {
			return GetIndexByKeyFields(Column.ColumnName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int IndexOf(string IndexName)
        {
            TDataIndex DataIndex;
            if ((DataIndex = GetIndex(IndexName)) == null)
                return -1;
            // Returns the stored ordinal, which equals the list position while indices are added
            // only through Add.
            return DataIndex.fOrdinal;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(TDataIndex DataIndex, string KeyFields)
        {
            if (DataIndex != null)
                DataIndex.AddKeyColumns(KeyFields);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(TDataIndex DataIndex, TDataColumn DataColumn)
        {
            if (DataIndex != null)
                DataIndex.AddKeyColumns(DataColumn);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(string IndexName, string KeyFields)
        {
            // Gets the index with this name, creating it if needed, then resolves KeyFields by
            // column name; an unknown column throws OlapCubeException from TDataIndex.
            AddKeyColumns(Add(IndexName), KeyFields);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddKeyColumns(string IndexName, TDataColumn DataColumn)
        {
            AddKeyColumns(Add(IndexName), DataColumn);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Clears the name lookup together with the list so the two stay in step. It does not
            // close or delete any index files.
            fIndexNameIdx.Clear();
            base.Clear();
        }

		/// <summary>
		/// Returns a reference to data table 
		/// </summary>
        public TDataTable DataTable
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				return fDataTable;
            }
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            // TStreamUtils.WriteList receives options unchanged; in TDataIndex's writer it decides
            // whether index file data is included.
            TStreamUtils.WriteList(writer, this, options);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tsBeginOfList);
            Clear();
            bool done = false;
            while (!done)
            {
                Tags tag = TStreamUtils.ReadTag(reader);
                switch (tag)
                {
                    // The stored count is read to move past its value, but it is not used; items
                    // are read until the end-of-list tag.
                    case Tags.tsXMLCount:
                        int count = TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.tsStreamedObject:
                        TDataIndex item = new TDataIndex();
                        // The table must be set before the item reads itself, because a data
                        // stream tag makes it write the index file under the table's dataset
                        // directory.
                        item.fTable = fDataTable;
                        TStreamUtils.ReadStreamedObject(reader, item);
                        // Add replaces the ordinal read from the stream with the item's position
                        // in this collection.
                        Add(item);
                        break;

                    case Tags.tsEndOfList:
                        done = true;
                        break;

                    // Unrecognized tags are skipped together with their values.
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;

                }

            }
        }

	}
}
