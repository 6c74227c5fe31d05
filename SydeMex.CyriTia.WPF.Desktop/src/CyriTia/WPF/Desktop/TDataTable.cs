using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using SydeMex.CyriTia.WPF.Common;
using TBIType = SydeMex.CyriTia.WPF.Common.TBIMembersType;

namespace SydeMex.CyriTia.WPF.Desktop
{
	/// <summary>
	/// Represents one table in the data set.
	/// </summary>
	/// <seealso cref="TDataSet"/>
	/// <seealso cref="TDataIndex"/>
    [Serializable]
    public class TDataTable : IStreamedObject
	{
		internal string fTableName;
        internal TDataSet fDataSet;
		internal TDataColumnCollection fColumns;
		internal List<TDataRelation> fChildRelations = new List<TDataRelation>();
		internal List<TDataRelation> fParentRelations = new List<TDataRelation>();
		internal int fOrdinal = -1;
		private TDataIndexCollection fIndexes;
		private TDataIndex fPrimaryIndex;
		private List<int> fSelfRelationColumns = new List<int>();
        internal System.Data.DataTable fOriginalTable;

        private bool fActive;

		internal bool fUsedInCube;
		internal long fDbStreamSize = -1;
		internal int fLevelsCount = 1;

		#region TableRead fields
		[NonSerialized]
		internal IDbCommand fDbCommand;
		[NonSerialized]
		internal IDataReader fDataReader;
		[NonSerialized]
		internal System.Collections.IEnumerable fDataCollection;
		
		[NonSerialized]
		private string fLastUsedHash;
		[NonSerialized]
		private TDataRow fLastUsedRow;
		[NonSerialized]
		internal int fRowsNumber;
		[NonSerialized]
		internal uint fDataAddress;
		[NonSerialized]
		internal ushort fTableFlags;
		[NonSerialized]
		internal short fTableRank = -1;
		#endregion

		[OnDeserialized]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnDeseriliazed(StreamingContext context)
		{
			// After binary deserialization the header is re-read from the table file, so that file
			// must already exist.
			ReadDbHeader();
		}

		#region database storage
		[NonSerialized]
		private string fDbFileName;
		[NonSerialized]
		internal FileStream fDbStream;
		[NonSerialized]
		internal BinaryWriter fDbWriter;
		[NonSerialized]
		internal BinaryReader fDbReader;

		internal string DbFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				if (String.IsNullOrEmpty(fDbFileName))
				{
                    // The file name is built from the table name with spaces and characters
                    // invalid in file names replaced by underscores, so two tables whose names
                    // differ only in those characters share the same file.
                    fDbFileName = fDataSet.fWorkingDirectory.RandomDirectory + GetDbFileTitle(TableName) + ".db";
				}
				return fDbFileName;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDbFileTitle(string tableName)
		{
			char[] chars = tableName.Replace(' ', '_').ToCharArray();
			char[] invalid = Path.GetInvalidFileNameChars();
			for (int i = 0; i < chars.Length; i++)
			{
				if (Array.IndexOf(invalid, chars[i]) >= 0)
				{
					chars[i] = '_';
				}
			}
			return new string(chars);
		}

		private FileStream DbWriteStream
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
                // A stream opened read-only by DbReadStream is reopened for writing; the reader
                // and writer are dropped because they wrap the closed stream.
                if (fDbStream != null && fDbStream.CanWrite == false)
                {
                    fDbStream.Close();
                    fDbStream = null; fDbReader = null; fDbWriter = null;
                }

				if (fDbStream == null)
				{
                    fDbStream = new FileStream(DbFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
					fDbStream.Position = 0;
				}
				return fDbStream;
			}
		}

		private FileStream DbReadStream
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				if (fDbStream == null)
				{
                    fDbStream = new FileStream(DbFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
					fDbStream.Position = 0;
				}
				return fDbStream;
			}
		}

        internal BinaryWriter DbWriter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
                if (fDbWriter == null)
				{
                    fDbWriter = new BinaryWriter(DbWriteStream);
				}
				return fDbWriter;
			}
		}

        private BinaryReader DbReader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (fDbReader == null)
                {
                    fDbReader = new BinaryReader(DbReadStream);
                }
                return fDbReader;
            }
        }
		#endregion

		#region Memo storage
		[NonSerialized]
		private string fMemoFileName;
		[NonSerialized]
		internal FileStream fMemoStream;
		[NonSerialized]
		internal BinaryWriter fMemoWriter = null;
		[NonSerialized]
		internal BinaryReader fMemoReader = null;

		private string MemoFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				if (String.IsNullOrEmpty(fMemoFileName))
				{
					fMemoFileName = Path.ChangeExtension(DbFileName, ".ob");
				}
				return fMemoFileName;
			}
		}

		private FileStream MemoReadStream
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				if (fMemoStream == null)
				{
                    fMemoStream = new FileStream(MemoFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
					fMemoStream.Position = 0;
				}
				return fMemoStream;
			}
		}

		private FileStream MemoWriteStream
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
                if (fMemoStream != null && fMemoStream.CanWrite == false)
                {
                    fMemoStream.Close();
                    fMemoStream = null; fMemoReader = null; fMemoWriter = null;
                }
				
				if (fMemoStream == null)
				{
                    fMemoStream = new FileStream(MemoFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
					fMemoStream.Position = 0;
				}
				return fMemoStream;
			}
		}

		private BinaryWriter MemoWriter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                if (fMemoWriter == null)
				{
                    fMemoWriter = new BinaryWriter(MemoWriteStream);
				}
				return fMemoWriter;
			}
		}

		private BinaryReader MemoReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                if (fMemoReader == null)
				{
                    fMemoReader = new BinaryReader(MemoReadStream);
				}
				return fMemoReader;
			}
		}
		#endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        short GetTC(Type type)
		{
			TypeCode tc = Type.GetTypeCode(type);
			// Codes from Boolean upward map directly to their TypeCode numbers, with String being
			// 18. Arrays get codes above 256 so they cannot collide with TypeCode values, and any
			// other type yields -1.
			if ((int)tc >= (int)TypeCode.Boolean)
			{
				return (short)((int)tc);
			}
			if (type == typeof(byte[]))
			{
				return 262;	// 3 + 256 + 3
			}
            if (type == typeof(char[]))
            {
                return 260;	// 3 + 256 + 1
            }
			return -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReadDataAddress()
		{
			BinaryReader reader = DbReader;

			// Skips the signature, banner, the 2-byte flags word at 68 and the 8-byte timestamp at
			// 70, landing on the row count at 78; this must stay in step with the layout in
			// WriteDbHeader.
			reader.BaseStream.Seek(78, SeekOrigin.Begin);
			this.fRowsNumber = reader.ReadInt32();
			this.fDataAddress = reader.ReadUInt32();
			this.fTableFlags = reader.ReadUInt16();
		}

		/// <summary>
		/// Reads the header that contains basic information on the table structure and intended to improve performance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReadDbHeader()
		{
			BinaryReader reader = DbReader;

			reader.BaseStream.Seek(0, SeekOrigin.Begin);
			if (reader.BaseStream.Length < 256)
			{
				throw new InternalDataSetException(
					String.Format("Incorrect format of the table stream. Table name: {0}. \nFile Name: {1}", TableName, DbFileName));
			}
			// The header is 256 bytes; the length check above guarantees the fixed fields through
			// offset 92 can be read. The signature is the first four bytes and is written by
			// WriteDbHeader.
			UInt32 signature = reader.ReadUInt32 ();
			if (signature != 0x1A545352)
			{
				throw new InternalDataSetException(
					String.Format("Incorrect format of the table stream. Table name: {0}. \nFile Name: {1}", TableName, DbFileName));
			}
			// Offset 68 is where WriteDbHeader starts the fixed fields after zero-padding the
			// signature and banner string; moving either side alone desynchronises every field
			// read below.
			reader.BaseStream.Seek(68, SeekOrigin.Begin);
			UInt16 flags = reader.ReadUInt16 ();
			Int64 filetime = reader.ReadInt64 ();
			this.fRowsNumber = reader.ReadInt32 ();
			this.fDataAddress = reader.ReadUInt32 ();
			this.fTableFlags = reader.ReadUInt16 ();
			this.fTableRank = reader.ReadInt16 ();
		}

		/// <summary>
		/// Writes the table header into the Db file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void WriteDbHeader()
		{
			BinaryWriter writer = this.DbWriter;

			writer.Seek(0, SeekOrigin.Begin);
			writer.Write((UInt32)0x1A545352);
			writer.Write("SydeMex Stream Table v1.00 http://www.vendor.example");
			// Pads with zeros from the end of the length-prefixed banner up to offset 68. If the
			// banner ever grew past 64 bytes, zerocnt would be negative and the array allocation
			// would throw.
			int zerocnt = 68 - (int)writer.BaseStream.Position;
			writer.Write(new Byte[zerocnt]);
			writer.Write ((UInt16)1);
			writer.Write(DateTime.Now.ToBinary());
			writer.Write(this.fRowsNumber);
			writer.Write(this.fDataAddress);
			writer.Write(this.fTableFlags);
			writer.Write(this.fTableRank);
			// High byte is the primary index ordinal, or 0xFF when there is none; low byte is the
			// index count. For example, primary ordinal 2 with 3 indexes gives 0x0203. Ordinals or
			// counts above 255 would spill into the other byte.
			UInt16 index_field_word = (UInt16)
				(((this.fPrimaryIndex != null ? this.fPrimaryIndex.fOrdinal : 0xFF) << 8) + this.fIndexes.Count);
			writer.Write (index_field_word);
			writer.Write(new Byte[16]);
			writer.Write(this.fTableName);
			// Pads the header to exactly 256 bytes so that WriteDbColumns can start at offset 256;
			// a table name long enough to push the position past 256 makes this size negative.
			writer.Write(new Byte[256 - (int)writer.BaseStream.Position]);
			// Things look like we're done when it comes to writings the column metadata, so let's see the 
			// length of the stream
			fDbStreamSize = writer.BaseStream.Length;
			writer.Flush();
		}

		/// <summary>
		/// Truncates all rows from the table, actually solely DbFile data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void TruncateAllRows()
		{
            if (File.Exists(DbFileName))
            {
                Stream fs = DbWriteStream;
                // Cutting the file at the data address keeps the header and column block and drops
                // every row, so fDataAddress must already be valid for the current file.
                fs.SetLength(fDataAddress);
                this.fRowsNumber = 0;
                WriteDbHeader();
                if (fMemoStream != null)
                {
                    fMemoStream.Close();
                    fMemoStream = null;
                }
                this.fMemoReader = null;
                this.fMemoWriter = null;

                if (File.Exists(MemoFileName))
                {
                    try
                    {
                        // A failure to delete the memo file is ignored; the next memo write
                        // reopens it with OpenOrCreate and appends after any existing content.
                        File.Delete(MemoFileName);
                    }
                    catch
                    {
                    }
                }
            }
			foreach (TDataIndex index in fIndexes)
			{
				index.TruncateAllRows();
			}
		}

		/// <summary>
		/// Resets all indexes in the table. Is called after loading an olap cube with an empty index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ResetIndexes()
		{
			foreach (TDataIndex index in fIndexes)
			{
				index.ResetIndex();
			}
		}

		/// <summary>
		/// Writes the column structure into the Db file and remembers file offset representing the
		/// data address.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WriteDbColumns()
		{
			BinaryWriter writer = this.DbWriter;

			// On a fresh file the header has not been written yet, so the first 256 bytes are
			// reserved here to keep the column block at its fixed offset.
			if (writer.BaseStream.Length < 256)
			{
				writer.Write(new Byte[256 - (uint)writer.BaseStream.Length]);
			}
			writer.Seek(256, SeekOrigin.Begin);
			writer.Write ((Int32)fColumns.Count);
			UInt16 flags;
			foreach (TDataColumn column in fColumns)
			{
				flags = 0;
				if (column.Calculated)
				{
					flags |= 0x0001;
				}
				if (column.IsBLOB)
				{
					flags |= 0x0002;
					// Any BLOB column sets table flag bit 0, which HasMemoFile reads later to
					// decide whether the memo header and memo stream exist.
					fTableFlags |= 0x0001;
				}
				writer.Write (flags);
				writer.Write (new Byte[16]);
				writer.Write (GetTC(column.fDataType));
				writer.Write (column.fColumnName);
				// Each optional string is preceded by a Boolean that is true when the string is
				// absent, and the string follows only when that Boolean is false.
				writer.Write(String.IsNullOrEmpty(column.fCaption));
				if (!String.IsNullOrEmpty(column.fCaption))
				{
					writer.Write(column.fCaption);
				}
				writer.Write(String.IsNullOrEmpty(column.fSourceColumnName));
				if (!String.IsNullOrEmpty(column.fSourceColumnName))
				{
					writer.Write(column.fSourceColumnName);
				}
                writer.Write(String.IsNullOrEmpty(column.SourceColumnFormat));
				if (!String.IsNullOrEmpty(column.SourceColumnFormat))
				{
					writer.Write(column.SourceColumnFormat);
				}
			}
			// Ordinals are stored as single bytes, so only column ordinals up to 255 and at most
			// 255 self-relation columns round-trip.
			Byte selfrelationcount = (Byte)(fSelfRelationColumns != null ? fSelfRelationColumns.Count : 0);
			writer.Write (selfrelationcount);
			foreach (int ord in fSelfRelationColumns)
			{
				writer.Write ((Byte)ord);
			}
			writeRelations(writer, fChildRelations, false);
			writeRelations(writer, fParentRelations, true);

            fDataAddress = (uint)writer.BaseStream.Position;
			// Rows start on a 256-byte boundary. For example, a column block ending at 0x1A3 moves
			// the data address to 0x200, and the 0x5D gap bytes are filled with 0xFF.
			if ((fDataAddress & 0xFF) != 0)
			{
				// BI.Streaming requires rows to be aligned properly
				fDataAddress = (fDataAddress & 0xFFFFFF00) + 0x100;
				Byte[] align = new Byte[fDataAddress - (uint)writer.BaseStream.Position];
				for (int i = 0; i < align.Length; align[i++] = 0xFF)
				{
				}
				writer.Write(align);
			}
			this.fDbStreamSize = writer.BaseStream.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void writeRelations(BinaryWriter writer, List<TDataRelation> relations, bool IsParent)
		{
			// The relation count and each relation's column count are truncated to a byte, so more
			// than 255 of either would be written wrong.
			Byte count = (Byte)(relations.Count);
			writer.Write (count);
			foreach (TDataRelation rel in relations)
			{
				count = (Byte)(rel.fChildColumns.Count);
				writer.Write (count);
				if (IsParent)
				{
					writer.Write (rel.fParentTable.fTableName);
				}
				else
				{
					writer.Write (rel.fChildTable.fTableName);
				}
				for (int i = 0; i < count; i++)
				{
					// Each key pair is packed into 16 bits: the parent ordinal goes in the high
					// byte and the child ordinal in the low byte. For example, parent 1 and child
					// 4 give 0x0104.
					UInt16 relation = (UInt16)((rel.fParentColumns[i].fOrdinal << 8) + rel.fChildColumns[i].fOrdinal);
					writer.Write (relation);
				}
			}
		}

		/// <summary>
		/// Writes a newly created row to the Db file.
		/// </summary>
		/// <param name="row">A TDataRow object.</param>
		/// <seealso cref="TDataRow"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddRow(TDataRow row)
		{
			row.fRowAddress = WriteRow(row);
			this.fRowsNumber++;
		}

		/// <summary>
		/// Reads the row at the current stream position. Translates Memo references into Memo values.
		/// </summary>
		/// <returns>The row read.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private TDataRow DoReadRow()
		{
			BinaryReader reader = DbReader;
			
			TDataRow result = new TDataRow(this);
			// Record the row's offset before reading it; this value is what indexes store and what
			// ReadRow(uint) seeks back to.
			result.fRowAddress = (uint)(this.fDbStream.Position);
			UInt16 flags = reader.ReadUInt16();
			result.fIgnore = (flags & 0x0002) != 0;
			result.fNonLeafRow = (flags & 0x0004) != 0;
			// The stored length is read to move the stream past it but is not used for skipping;
			// the row is decoded field by field, so the reading order must match WriteRow exactly.
			UInt16 length = reader.ReadUInt16();
			long rowstart = this.fDbStream.Position;
			result.fSelfRelationRowAddress = reader.ReadUInt32 ();
			result.fRowIndex = reader.ReadInt32();
            // Skips the two 32-bit words that WriteRow always fills with UInt32.MaxValue.
            reader.ReadUInt32();
            reader.ReadUInt32();
			for (int field = 0; field < this.fColumns.Count; field++)
			{
                var dataRow = result.fdata;
				object data = null;
                // A true flag means the value is null, and no payload follows it.
                if (reader.ReadBoolean() == false)
                {
                    TDataColumn column = fColumns[field];
                    if (column.IsBLOB == false)
                    {
                        switch (Type.GetTypeCode(column.fDataType))
                        {
                            case TypeCode.Boolean:
                                data = reader.ReadBoolean();
                                break;

                            case TypeCode.Char:
                                data = reader.ReadChar();
                                break;

                            case TypeCode.SByte:
                                data = reader.ReadSByte();
                                break;

                            case TypeCode.Byte:
                                data = reader.ReadByte();
                                break;

                            case TypeCode.Int16:
                                data = reader.ReadInt16();
                                break;

                            case TypeCode.UInt16:
                                data = reader.ReadUInt16();
                                break;

                            case TypeCode.Int32:
                                data = reader.ReadInt32();
                                break;

                            case TypeCode.UInt32:
                                data = reader.ReadUInt32();
                                break;

                            case TypeCode.Int64:
                                data = reader.ReadInt64();
                                break;

                            case TypeCode.UInt64:
                                data = reader.ReadUInt64();
                                break;

                            case TypeCode.Single:
                                data = reader.ReadSingle();
                                break;

                            case TypeCode.Double:
                                data = reader.ReadDouble();
                                break;

                            case TypeCode.Decimal:
                                data = reader.ReadDecimal();
                                break;

                            case TypeCode.DateTime:
                                Int64 ms = reader.ReadInt64();
                                data = DateTime.FromBinary(ms);
                                break;

                            case TypeCode.String:
                                data = reader.ReadString();
                                break;
                            // Unrecognised type codes other than Guid consume no bytes here, the
                            // same as in WriteRow, so the two stay in step.
                            default:
                                if (column.fDataType == typeof(Guid))
                                {
                                    Byte[] bydata = reader.ReadBytes(16);
                                    data = new Guid(bydata);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // BLOB columns store only a 4-byte offset into the memo file; the value
                        // itself is read from there.
                        uint memoAddress = reader.ReadUInt32();
                        data = ReadMemoObject(memoAddress);
                    }
                }
				dataRow[field] = data;
			}
			// Error corrections. The BufferedStream appears to make us some pain here.
			while ((this.fDbStream.Position & 0x03) != 0)
			{
				reader.ReadByte();
			}
			return result;
		}

		/// <summary>
		/// Checks if the read position suits for reading the next row as regular row. If it is not, null is returned.
		/// </summary>
		/// <returns>The row read. Memo objects are translated into data.</returns>
		/// <remarks></remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDataRow ReadRow()
		{
			BinaryReader reader = this.DbReader;

			uint pos = (uint)(this.fDbStream.Position);
			// Offsets below 512 are treated as inside the header region and never as a row.
			if (pos < 512)
			{
				// Such range is reserved for header
				return null;
			}
			// Twenty bytes covers the fixed row prefix of flags, length, self-relation address,
			// row index and the two reserved words. If 20 or fewer bytes remain, the end of the
			// table has been reached.
			if ((uint)this.fDbStreamSize - pos <= 20)
			{
				// The rest of the file cannot accomodate such row
				return null;
			}

			return DoReadRow();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDataRow ReadRow(uint RowAddress)
		{
			if (RowAddress < 512)
			{
                return null;
			}
			BinaryReader reader = this.DbReader;
            // Same end-of-data rule as the sequential ReadRow, applied after the seek target is
            // known.
            if ((uint)this.fDbStreamSize - RowAddress <= 20)
            {
                // The rest of the file cannot accomodate such row
                return null;
            }
			fDbStream.Seek(RowAddress, SeekOrigin.Begin);
			return DoReadRow();
		}

        /// <summary>
        /// Writes a new row into the Db file, at the end.
        /// </summary>
        /// <param name="row">TDataRow object with only data valid. Other information are ignored
        /// because they are being gathered and updated by the path.</param>
        /// <returns>The file offset where the row begins.</returns>
        /// <remarks></remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal uint WriteRow(TDataRow row)
        {
            BinaryWriter writer = DbWriter;
            uint addr;
            // Rows are only ever appended; the returned offset is also the row's identity in the
            // indexes.
            writer.Seek(0, SeekOrigin.End);
            Stream stream = this.fDbStream;
            addr = (uint)(stream.Position);
            UInt16 flags = 0;
            if (row.fIgnore)
            {
                flags |= 0x0002;
            }
            if (row.fNonLeafRow)
            {
                flags |= 0x0004;
            }
            writer.Write(flags);
            UInt16 length = 0;
            // The length field is written as a placeholder and patched after the row body, because
            // string lengths are known only once the row has been written.
            writer.Write(length); // will be filled in after row data will be written
            writer.Write(row.fSelfRelationRowAddress);
            writer.Write(row.fRowIndex);
            // Both reserved words are written as UInt32.MaxValue; DoReadRow skips them.
            UInt32 firstMemoAddress = UInt32.MaxValue;
            writer.Write(firstMemoAddress);
            writer.Write(firstMemoAddress);
            for (int field = 0; field < this.fColumns.Count; field++)
            {
                object data = row.fdata[field];
                // Null and DBNull are stored the same way and read back as null.
                if (data == null || data is DBNull)
                {
                    writer.Write(true);
                    continue;
                }
                writer.Write(false);
                TDataColumn column = fColumns[field];
                if (column.IsBLOB == false)
                {
                    // Values typed exactly as object fall back to the column type; any other value
                    // is serialised by its runtime type, so a value whose type differs from the
                    // column type is read back incorrectly.
                    Type columnDataType = (data.GetType() == typeof(object) ? column.fDataType : data.GetType());
                    switch (Type.GetTypeCode(columnDataType))
                    {
                        case TypeCode.Boolean:
                            writer.Write((Boolean)data);
                            break;
                        case TypeCode.Char:
                            writer.Write((Char)data);
                            break;
                        case TypeCode.SByte:
                            writer.Write((SByte)data);
                            break;
                        case TypeCode.Byte:
                            writer.Write((Byte)data);
                            break;
                        case TypeCode.Int16:
                            writer.Write((Int16)data);
                            break;
                        case TypeCode.UInt16:
                            writer.Write((UInt16)data);
                            break;
                        case TypeCode.Int32:
                            writer.Write((Int32)data);
                            break;
                        case TypeCode.UInt32:
                            writer.Write((UInt32)data);
                            break;
                        case TypeCode.Int64:
                            writer.Write((Int64)data);
                            break;
                        case TypeCode.UInt64:
                            writer.Write((UInt64)data);
                            break;
                        case TypeCode.Single:
                            writer.Write((Single)data);
                            break;
                        case TypeCode.Double:
                            writer.Write((Double)data);
                            break;
                        case TypeCode.Decimal:
                            writer.Write((Decimal)data);
                            break;
                        case TypeCode.DateTime:
                            writer.Write(((DateTime)data).ToBinary());
                            break;
                        case TypeCode.String:
                            writer.Write((string)data);
                            break;
                        default:
                            if (column.fDataType == typeof(Guid))
                            {
                                writer.Write(((Guid)data).ToByteArray());
                            }
                            break;
                    }
                }
                else
                {
                    uint memoAddress = WriteMemoObject(data);
                    writer.Write(memoAddress);
                }
            }
            // Error corrections. The BufferedStream appears to make us some pain here.
            while ((stream.Position & 0x03) != 0)
            {
                writer.Write((byte)0xFF);
            }

            this.fDbStreamSize = stream.Position;
            // The length excludes the 4 bytes of flags and the length field itself. For example, a
            // row at 0x200 ending at 0x228 stores 0x24. Rows of 64 KB or more overflow the UInt16.
            length = (UInt16)((uint)fDbStreamSize - addr - 4);
            // The writer is left positioned just after the length field, not at the end; the next
            // WriteRow seeks to the end, so appends still land correctly.
            stream.Seek(addr + 2, SeekOrigin.Begin);
            writer.Write(length);
            return addr;
        }

		#region Memo support
		internal bool HasMemoFile
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (this.fTableFlags & 0x0001) != 0;
            }
		}

		/// <summary>
		/// Writes the Memo file header and PAD-fills it to 512 bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WriteMemoHeader()
		{
			BinaryWriter writer = this.MemoWriter;

			writer.Seek(0, SeekOrigin.Begin);
			writer.Write ((UInt32)0x1A4D5352);
			writer.Write ((UInt32)0);
			UInt32 dataaddr = 512;
			writer.Write (dataaddr);
			writer.Write (new Byte[16]);
			writer.Write (TableName);
			// Fills the memo header with 0xFF up to 512 bytes so it matches the data start
			// recorded at offset 8 and the padding WriteMemoObject assumes.
			UInt32 align = 512 - (UInt32)writer.BaseStream.Position;
			if (align > 0)
			{
				Byte[] paddedbytes = new Byte[align];
				for (int j = 0; j < paddedbytes.Length; paddedbytes[j++] = 0xFF)
				{
				}
				writer.Write(paddedbytes);
			}
		}

		/// <summary>
		/// Reads a Memo object by the specified address from the Memo file.
		/// </summary>
		/// <param name="MemoAddress">The Memo file offset where the desired object is stored.</param>
		/// <returns>A memo-object: string, byte[] or char()</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Object ReadMemoObject(uint MemoAddress)
		{
			BinaryReader reader = this.MemoReader;

			fMemoStream.Seek(MemoAddress, SeekOrigin.Begin);
			UInt32 delimiter = reader.ReadUInt32();
            // Every memo object begins with the 0xFFFF0800 marker written by WriteMemoObject; a
            // mismatch means the address does not point at the start of an object.
            if (delimiter != 0xFFFF0800)
            {
                throw new InternalDataSetException(
                    String.Format("Wrong Memo marker at the address {0:X}", reader.BaseStream.Position - 4));
            }
            Object result = null;
            short type = reader.ReadInt16();
            int length = reader.ReadInt32();
            if (type == 18)
            {
                result = reader.ReadString();
            }
            else if (type == 262)
            {
                int count = reader.ReadInt32();
                result = reader.ReadBytes(count);
            }
            else if (type == 260)
            {
                int count = reader.ReadInt32();
                result = reader.ReadChars(count);
            }
            else
            {
                throw new InternalDataSetException(
                    String.Format("Wrong Memo type in the stream at the address {0:X}", MemoAddress));
            }
            return result;
		}

		/// <summary>
		/// Writes the Memo object and returns its address.
		/// </summary>
		/// <param name="o">Memo object to be serialized.</param>
		/// <returns>its address in the Memo file.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private UInt32 WriteMemoObject(Object o)
		{
			BinaryWriter writer = MemoWriter;
            UInt32 result;
            // When writing the first memo, reserve the 512-byte header area with zeros;
            // WriteMemoHeader overwrites it after the table has been read.
            if (writer.BaseStream.Length < 512)
            {
                UInt32 pad = (UInt32)(512 - writer.BaseStream.Length);
                writer.Seek(0, SeekOrigin.End);
                writer.Write(new byte[pad]);
                writer.Seek(512, SeekOrigin.Begin);
            }
            else
            {
                writer.Seek(0, SeekOrigin.End);
            }
            result = (UInt32)writer.BaseStream.Position;
            // Write delimiter
            UInt32 factor = 0xFFFF0800;
            writer.Write(factor);
            // The type code is 18 for string, 262 for byte[] and 260 for char[], matching GetTC
            // and the checks in ReadMemoObject.
            short type = GetTC(o.GetType());
            writer.Write(type);
            // The position of the length field is saved so it can be patched once the payload size
            // is known; the int cast limits memo files to 2 GB.
            int addr = (int)writer.BaseStream.Position;
            writer.Write(addr);
            if (o.GetType() == typeof(string))
            {
                writer.Write((string)o);
            }
            else if (o.GetType() == typeof(byte[]))
            {
                byte[] bytes = (byte[])o;
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else if (o.GetType() == typeof(char[]))
            {
                char[] chars = (char[])o;
                writer.Write(chars.Length);
                writer.Write(chars);
            }
            else
            {
                throw new InternalDataSetException(
                    String.Format("The object of type {0} cannot be written as a Memo", o.GetType().ToString()));
            }
            // Now we have to write the length value into the prepared field.
            int length = (int)writer.BaseStream.Position - addr;
            writer.Seek(addr, SeekOrigin.Begin);
            writer.Write(length);
            writer.Seek(0, SeekOrigin.End);
            // Each memo object starts on a 512-byte boundary. For example, ending at 0x634 pads
            // 0x1CC zero bytes up to 0x800.
            if ((writer.BaseStream.Position & 0x1FF) != 0)
            {
                // Offset align
                uint pad = (((uint)writer.BaseStream.Position & 0xFFFFFE00) + 0x0200 - (uint)writer.BaseStream.Position);
                writer.Write(new byte[pad]);
            }
            return result;
		}

		#endregion

		/// <summary>
		/// Truncates all rows of an active table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Clear()
		{
			if (Active)
			{
				TruncateAllRows();
			}
		}

		/// <summary>
		/// Prepares internal data after the constructor or table binding and populates fColumns.
		/// </summary>
		/// <seealso cref="fColumns"/>
		/// <remarks>
		/// The constructor code is too bulky for this class to be constructed as usual,
		/// therefore I decided to resort to this method.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InternalInit()
		{
			this.fColumns = new TDataColumnCollection(this);
			this.fIndexes = new TDataIndexCollection(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable()
		{
			InternalInit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataTable(string TableName)
		{
			InternalInit();
			fTableName = TableName;
		}

		/// <summary>
		/// Generates a string representation of this object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			if (!String.IsNullOrEmpty(fTableName))
			{
				return ("\"" + fTableName + "\"");
			}
			else
			{
				return "(None)";
			}
		}

		/// <summary>
		/// This method reads table metadata from a DataTable and fills in TDataTable metadata.
		/// </summary>
		/// <param name="SourceTable">A DataTable that serves as metadata source.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReadTableMetadata(System.Data.DataTable SourceTable)
		{
			this.fOriginalTable = SourceTable;
			foreach (DataColumn column in SourceTable.Columns)
			{
				fColumns.Add(column.ColumnName, column.DataType,
                    (column.Caption != column.ColumnName ? column.Caption : null), column.MaxLength);
			}
		}

		/// <summary>
		/// Only binds a DataTable and does not read the metadata. Used by
		/// TDataSet.InitExternalTable().
		/// </summary>
		/// <param name="SourceTable">A TDataTable that represents table metadata.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void BindTable(DataTable SourceTable)
		{
			this.fOriginalTable = SourceTable;
		}

		/// <summary>
		/// Defines a column that refers to another row in the table (typically a parent row).
		/// </summary>
		/// <param name="DataColumn"></param>
		/// <remarks>This method forms a column collection from one element.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetSelfRelation(TDataColumn DataColumn)
		{
			fSelfRelationColumns.Clear();
			if (DataColumn != null)
			{
				fSelfRelationColumns.Add(DataColumn.fOrdinal);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetSelfRelation(List<TDataColumn> DataColumns)
		{
			fSelfRelationColumns.Clear();
			if (DataColumns != null)
			{
				foreach (TDataColumn column in DataColumns)
				{
					if (column != null)
					{
						fSelfRelationColumns.Add(column.fOrdinal);
					}
				}
			}
		}

		/// <summary>
		/// Checks if the table can be read directly, or a previous step must be resolved before. 
		/// </summary>
		internal bool CanBeRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (fParentRelations.Count == 0)
				{
					return true;
				}
				else
				{
					foreach (TDataRelation relation in fParentRelations)
					{
						// Parent-child relations never block reading; any other parent relation
						// must have been resolved when its parent table was read.
						if (!relation.fResolvedOnTableRead && !relation.IsParentChildRelation)
						{
							return false;
						}
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Forms primary index from one column.
		/// </summary>
		/// <param name="KeyColumn">TDataColumn object.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetPrimaryKey(TDataColumn KeyColumn)
		{
			fPrimaryIndex = fIndexes.Add(Info.rsPrimaryIndexName);
			fPrimaryIndex.Clear();
			fIndexes.AddKeyColumns(fPrimaryIndex, KeyColumn);
		}

		/// <summary>
		/// Forms primary index from multiple fields.
		/// </summary>
		/// <param name="KeyColumns">A list of TDataColumn objects to form the index from.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetPrimaryKey(List<TDataColumn> KeyColumns)
		{
			if (KeyColumns == null || KeyColumns.Count == 0)
			{
				return;
			}
			fPrimaryIndex = fIndexes.Add(Info.rsPrimaryIndexName);
			fPrimaryIndex.Clear();
			foreach (TDataColumn column in KeyColumns)
			{
				if (column != null)
				{
					fIndexes.AddKeyColumns(fPrimaryIndex, column);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Flush()
		{
			if (fDbStream != null)
			{
				fDbStream.Flush();
			}
			if (fMemoStream != null)
			{
				fMemoStream.Flush();
			}
		}

		/// <summary>
		/// Builds up searching indexes for a row just being read.
		/// </summary>
		/// <param name="row">read or written row</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PutRowInIndexes(TDataRow row)
		{
			string hash;
			foreach (TDataIndex index in fIndexes)
			{
				if (index.fKeyColumns.Count > 0)
				{
					hash = row.GenerateHash(index.fKeyColumns);
					if (!index.Active)
					{
						index.Active = true;
					}
					index.PutKey(hash, row.fRowAddress);
				}
			}
		}

		/// <summary>
		/// Finds a row by its hash using the primary index.
		/// </summary>
		/// <param name="PrimaryHash">A string hash generated by GenerateHash method.</param>
		/// <returns>TDataRow object or null.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDataRow FindPrimaryHash(string PrimaryHash)
		{
			// A one-entry cache of the last primary-key hit. Misses are not cached, so a repeated
			// failed lookup goes back to the index every time.
			if (PrimaryHash == fLastUsedHash)
			{
				return fLastUsedRow;
			}
			TDataRow row = fPrimaryIndex.FindKey(PrimaryHash);
			if (row != null)
			{
				fLastUsedHash = PrimaryHash;
				fLastUsedRow = row;
			}
			return row;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TDataRow FindHash(TDataIndex DataIndex, string Hash)
		{
			if (DataIndex == null || DataIndex.fKeyColumns.Count == 0)
			{
				return null;
			}
			return DataIndex.FindKey(Hash);
		}

		/// <summary>
		/// Initializes properties of calculated columns. Some fields of some properties
		/// may refer to other fields, and therefore
		/// assigned out of a specific order. Proper values will be assigned by this method corrected. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitAutoCalculated()
		{
			TDataTable table;
			foreach (TDataColumn column in fColumns)
			{
				if (!String.IsNullOrEmpty(column.fSourceColumnName))
				{
					// This is a calculated column
					string SourceTableName;
					string SourceColumnName;

					if (Info.SplitFieldName(column.fSourceColumnName, out SourceTableName, out SourceColumnName))
					{
						// 'Table.Field' format found
						table = fDataSet.fTables[SourceTableName];
						if (table == null)
                            throw new OlapCubeException(String.Format(OLAPRes.rsecTableNotFound, SourceTableName));
						column.fSourceTablePath = BuildMasterPath(table);
					}
					else
					{
						// Only field name is specified
						table = this;
					}
					column.fSourceColumn = table.fColumns[SourceColumnName];
					if (column.fSourceColumn == null)
                        throw new OlapCubeException(String.Format(OLAPRes.rsecFieldNotFound, table.fTableName, SourceColumnName));
                    if (column.fBIType != TBIType._None && column.fBIItems == null)
                    {
                        column.fBIItems = new List<TDataColumn.TBIItem>();
                    }
				}
			}
		}

		/// <summary>
		/// Reads the table content.
		/// </summary>
		/// <param name="Update">If the data set is being updated, re-reading this table will be skipped.</param>
		/// <param name="KeepFactTableData">If the data set is being updated with KeepFactTableData flag,
		/// all fact table data must be held intact.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReadTable(bool Update, bool KeepFactTableData)
		{
			TOLAPCube cube = fDataSet.fCube;
            bool IsFactTable = (TableName == cube.fFactTable.TableName);
			bool hasCalculatedFields = HasCalculatedFields;
			bool onCalculateFieldAssigned = hasCalculatedFields && cube.OnCalculateFieldAssigned();
			TCalculateFieldArgs calculateFieldArg = null;
			if (onCalculateFieldAssigned)
			{
				calculateFieldArg = new TCalculateFieldArgs();
				calculateFieldArg.fActiveTable = this;
				calculateFieldArg.fDataSet = fDataSet;
			}
			
			// Preparing indexes
			if (!Update)
			{
				// If there are no data for the columns specified, we must form an index by any 
				// foreign keys.
				if (fChildRelations.Count > 0)
				{
					// By default the primary key is built from the parent columns of the first
					// child relation. Children look up parents through it, and TDefineIndex
					// handlers may still change it.
					SetPrimaryKey(fChildRelations[0].fParentColumns);
				}
				if (cube.OnDefineIndexAssigned())
				{
					TDefineIndexArgs indexArg = new TDefineIndexArgs();
					indexArg.fActiveTable = this;
					indexArg.fDataSet = fDataSet;
					indexArg.fIndexes = fIndexes;
					indexArg.fPrimaryIndex = fPrimaryIndex;
					cube.FireOnDefineIndex(indexArg);
					fIndexes.RebuildFieldNames();
				}
			}
			if (hasCalculatedFields)
			{
				InitAutoCalculated();
			}
			// The OnReadFactTable event fires once every "portion" rows; DoBeforeReadFactTable may
			// change the default of 1.
			int portion = 1;
			int portionCounter = 0;
			if (IsFactTable)
			{
				cube.DoBeforeReadFactTable(ref portion);
				if (!Update && !KeepFactTableData)
				{
					Clear();
				}
				if (Update)
				{
					if (KeepFactTableData)
					{
						// We must copy the data, because SetDataSource() called in the
						// constructor destroyed it. We can assume the data is still valid.
						First();
						TDataRow row;
						while ((row = ReadNext()) != null)
						{
							cube.DoOnReadFactTable(row, false);
						}
					}
				}
			}
			else
			{
				Clear();
			}
			TOnReadFactTableArgs OnReadFactTableArg = null;
			if (IsFactTable && cube.OnReadFactTableAssigned())
			{
				OnReadFactTableArg = new TOnReadFactTableArgs();
				OnReadFactTableArg.fDataSet = fDataSet;
				OnReadFactTableArg.fActiveTable = this;
			}

			// Preparing source
			IDataReader reader = null;
			if ((fDataReader != null) && (!fDataReader.IsClosed))
			{
				reader = cube.OnFilterDataSource<IDataReader>(fDataReader);
			}
			else if (fDbCommand != null)
			{
				IDbCommand command = cube.OnFilterDataSource<IDbCommand>(fDbCommand);
				command.Connection.Open();
				reader = command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			int rownumber = 0;
			// This array contains mapping, because ordinal numbers that returned ExecuteReader()
			// may not match ordinal values of the internal collection for some reason,
			// mainly, because the underlying database causes different case in case insensitive
			// columns.
			if (reader != null)
			{
				// Maps reader column positions to table ordinals; -1 marks reader columns that are
				// not in the table, and their values are dropped.
				int[] mapper = new int[reader.FieldCount];
				int reader_field_count = reader.FieldCount;
				for (int i = 0; i < reader_field_count; i++)
				{
					string field = reader.GetName(i);
					TDataColumn column = this.fColumns[field];
					mapper[i] = (column != null ? column.fOrdinal : -1);
				}
				// Writing the column block sets fDataAddress, so it must come before the first
				// AddRow.
				WriteDbColumns();
				while (reader.Read())
				{
					TDataRow row = new TDataRow(this);
					row.fRowIndex = rownumber++;
					for (int i = 0; i < reader_field_count; i++)
					{
						int pos = mapper[i];
						if (pos >= 0)
						{
							if (!fColumns[pos].fCalculated)
							{
								row.fdata[mapper[i]] = (reader.IsDBNull(i) ? null : reader.GetValue(i));
							}
						}
					}
					if (hasCalculatedFields)
					{
						DoCalculateFields(row);
					}
					if (onCalculateFieldAssigned)
					{
						calculateFieldArg.fRow = row;
						cube.FireOnCalculateField(calculateFieldArg);
					}
                    if (IsFactTable)
                    {
                        cube.DoOnReadFactTable(row, false);
                    }
                    // AddRow must run before PutRowInIndexes, because the index stores the row
                    // address that AddRow assigns.
                    AddRow(row);
					PutRowInIndexes(row);
					if (OnReadFactTableArg != null)
					{
						portionCounter++;
						if (portionCounter >= portion)
						{
							OnReadFactTableArg.fProcessedRecords = rownumber;
							OnReadFactTableArg.fCurrentRow = row;
							cube.FireOnReadFactTable(OnReadFactTableArg);
							portionCounter = 0;
						}
					}
					row = null;
				}
				reader.Close();
				// The header is rewritten after the rows so that the final row count and the table
				// flags, such as the memo bit, are stored.
				WriteDbHeader();
				if (HasMemoFile)
				{
					WriteMemoHeader();
				}
				foreach (TDataIndex index in fIndexes)
				{
					index.Flush();
				}
				// An empty reader for a table used by the cube is an error, but it is raised only
				// after the header and indexes have been written.
				if (fUsedInCube && rownumber == 0)
				{
                    throw new OlapCubeException(String.Format(OLAPRes.rsecEmptyDataReader, fTableName));
				}
			}
			else if (fDataCollection != null)
			{
				WriteDbColumns();
				int[] mapper = null;
				foreach (object item in cube.OnFilterDataSource<System.Collections.IEnumerable>(fDataCollection))
				{
					TDataRow row = new TDataRow(this);
					row.fRowIndex = rownumber++;
					for (int i = 0; i < this.fColumns.Count; i++)
					{
						// This stops at the first calculated column, which relies on calculated
						// columns coming after all source columns, the same assumption
						// HasCalculatedFields makes.
						if (fColumns[i].fCalculated)
						{
							break;
						}
						if (item is System.Data.Common.DbDataRecord)
						{
							if (mapper == null)
							{
								mapper = new int[fColumns.Count];
								for (int j = 0; j < fColumns.Count; j++)
								{
									if (!fColumns[j].fCalculated)
									{
										mapper[j] = ((System.Data.Common.DbDataRecord)item).GetOrdinal(fColumns[j].ColumnName);
									}
								}
							}
							row.fdata[i] = ((System.Data.Common.DbDataRecord) item).GetValue(mapper[i]);
						}	
						else
						{
							// Plain objects are read through a public property named like each
							// column; a missing property raises a null reference here.
							row.fdata[i] = item.GetType().GetProperty(fColumns[i].ColumnName).GetValue(item, new object[0]);
						}
					}
                    if (hasCalculatedFields)
					{
						DoCalculateFields(row);
					}
					if (onCalculateFieldAssigned)
					{
						calculateFieldArg.fRow = row;
						cube.FireOnCalculateField(calculateFieldArg);
					}
                    if (IsFactTable)
                    {
                        cube.DoOnReadFactTable(row, false);
                    }
                    AddRow(row);
					PutRowInIndexes(row);
					if (OnReadFactTableArg != null)
					{
						portionCounter++;
						if (portionCounter >= portion)
						{
							OnReadFactTableArg.fProcessedRecords = rownumber;
							OnReadFactTableArg.fCurrentRow = row;
							cube.FireOnReadFactTable(OnReadFactTableArg);
							portionCounter = 0;
						}
					}
					row = null;
				}
				WriteDbHeader();
				if (HasMemoFile)
				{
					WriteMemoHeader();
				}
				foreach (TDataIndex index in fIndexes)
				{
					index.Flush();
                }
            }
			else
			{
				// In case the querying component does not support data readers, but we still have one
				WriteDbColumns();
				DataTable DataTable = cube.OnFilterDataSource<DataTable>(fOriginalTable);
				for (int i = 0; i < DataTable.Rows.Count; i++)
				{
					DataRow dr = DataTable.Rows[i];
					TDataRow row = new TDataRow(this);
					row.fRowIndex = rownumber++;
					for (int j = 0; j < fColumns.Count; j++)
					{
						if (fColumns[j].fCalculated)
						{
							break;
						}
						// Values are taken by position, so the source DataTable column order must
						// match fColumns.
						row.fdata[j] = dr.IsNull(j) ? null : dr[j];
					}

                    if (hasCalculatedFields)
					{
						DoCalculateFields(row);
					}
					if (onCalculateFieldAssigned)
					{
						calculateFieldArg.fRow = row;
						cube.FireOnCalculateField(calculateFieldArg);
					}
                    if (IsFactTable)
                    {
                        cube.DoOnReadFactTable(row, false);
                    }
                    AddRow(row);
					PutRowInIndexes(row);
					if (OnReadFactTableArg != null)
					{
						portionCounter++;
						if (portionCounter >= portion)
						{
							OnReadFactTableArg.fProcessedRecords = rownumber;
							OnReadFactTableArg.fCurrentRow = row;
							cube.FireOnReadFactTable(OnReadFactTableArg);
							portionCounter = 0;
						}
					}
					row = null;
				}
				WriteDbHeader();
				if (HasMemoFile)
				{
					WriteMemoHeader();
				}
				foreach (TDataIndex index in fIndexes)
				{
					index.Flush();
				}
			}
#region Finishing
			if (IsFactTable && cube.AfterReadFactTableAssigned())
			{
				TAfterReadFactTableArgs AfterReadFactTableArg = new TAfterReadFactTableArgs();
				AfterReadFactTableArg.fDataSet = fDataSet;
				AfterReadFactTableArg.fActiveTable = this;
				AfterReadFactTableArg.fProcessedRecords = rownumber;
				cube.FireAfterReadFactTable(AfterReadFactTableArg);
				AfterReadFactTableArg = null;
			}
			// Search indexes must be filled in before we finalize self-relation references
			// because rebuilding self relation may need to search the primary index.
			if (fPrimaryIndex != null)
			{
				// Runs only after all rows are indexed, because parent lookup goes through the
				// primary index.
				RebuildSelfRelation();
			}
			// DoAfterReadFactTable must be called after DataSet.IterateColumns and DataSet.IterateRows
			// that in turn must be called after self-relation rebulding, because DoAfterReadFactTable
			// processing is responsible for defining dimension usage in fields.
            if (IsFactTable)
			{
				cube.DoAfterReadFactTable();
			}
			// Closing and 'resolving subtable relations' (I don't know how to better phrase this thing)
			// are the processes that may involve reading this table in some loops. This would bring
			// the table state unsaved, so we have to close the table and make some provisions.
			// Firstly, we close the file anyway, because a data set may call ReadTable and CloseTable 
			// methods itself in any sequence, so this is the responsibilty of the TDataSet class itself.
			Close();

			// Note 1:
			// Another great problem is, that for a subtable we must scan the table, which is the
			// subtable's master at the moment, and which, indeed, may itself recursively reference another
			// table. To make one of the recursion levels to stop, we must sign a "top" table. This will
			// be the table next after the fact table. As we have resolved all self-relations on this phase,
			// all rows will be considered leaf rows. To make this work, the table must be marked
			// as "read by subtable processor", by forming a table of HashedRows object and populating it.
			ResolveChildRelations();
#endregion
        }

		/// <summary>
		/// Calculates fields marked as Calculated on reading. 
		/// </summary>
		/// <param name="Row">TDataRow object to be populated with calculated values.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DoCalculateFields(TDataRow Row)
		{
			TDataRow CurrRow;
			foreach (TDataColumn column in fColumns)
			{
				if (column.Calculated && column.fSourceColumn != null)
				{
					TDataColumn ResultColumn = column.fSourceColumn;
					if (ResultColumn.fTable == this)
					{
						CurrRow = Row;
					}
					else 
					{
						if (column.fSourceTablePath != null)
						{
							CurrRow = Row.GetMasterRow(column.fSourceTablePath);
						}
						else
						{
							CurrRow = Row.GetMasterRow(ResultColumn.fTable);
						}
					}
					if (CurrRow == null || CurrRow[ResultColumn] == null || CurrRow[ResultColumn] is DBNull)
					{
						Row.fdata[column.fOrdinal] = null;
                        if (column.fBIType != TBIType._None)
						{
							// A null date still adds an entry, so fBIItems keeps one entry per row
							// read.
							column.fBIItems.Add(null);
						}
					}
					else
					{
                        if (column.fBIType != TBIType._None)
						{
							object val = CurrRow[ResultColumn];
                            DateTime dt = Convert.ToDateTime(val);
                            double memberValue;
							string strVal;
                            RadarUtils.DateToMemberName(dt, column.fBIType, out memberValue, out strVal);
							Row.fdata[column.fOrdinal] = strVal;
                            column.fBIItems.Add(new TDataColumn.TBIItem(dt, memberValue));
						}
                        else
                        {
                            Object data = CurrRow[ResultColumn];
                            IFormattable formattable = data as IFormattable;
                            if (formattable != null)
                            {
                                Row.fdata[column.fOrdinal] = formattable.ToString(
                                    column.fSourceColumnFormat, System.Globalization.CultureInfo.CurrentCulture);
                            }
                            else
                            {
                                Row.fdata[column.fOrdinal] = data.ToString();
                            }
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Updates self-relation fields with a values referring to parent rows. 
		/// </summary>
		/// <remarks>
		/// This method must not be called when hte DataSet property is null.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RebuildSelfRelation()
		{
			if (fSelfRelationColumns.Count > 0)
			{
				First();
				TDataRow dr;
				while ((dr = ReadNext()) != null)
				{
					// Resolving the parent row moves the shared stream, so the position is saved
					// and restored to keep the sequential scan going.
					long pos = fDbStream.Position;
					string PrimaryHash = dr.GenerateHash(fSelfRelationColumns);
					TDataRow parent = FindPrimaryHash(PrimaryHash);
					dr.SetSelfRelationRow(parent);
					fDbStream.Seek(pos, SeekOrigin.Begin);
				}
                if (fDataSet.fCube.HasChartConnection)
                {
                    fLevelsCount = 1;
                    First();
                    while ((dr = ReadNext()) != null)
                    {
                        long pos = fDbStream.Position;
                        TDataRow parent = dr;
                        int level = 1;
                        // Depth is counted by walking parent links. A cycle in the self-relation
                        // would make this loop never end.
                        while ((parent = parent.GetSelfRelationRow()) != null)
                        {
                            level++;
                        }
							
                        if (level > fLevelsCount)
                        {
                            fLevelsCount = level;
                        }
                        fDbStream.Seek(pos, SeekOrigin.Begin);
                    }
                }
			}
		}

		/// <summary>
		/// Marks fResolvedOnTableRead=true in all child relations sourced from this table.
		/// </summary>
		/// <remarks>
		/// This method must not be called when the DataSet property is null.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResolveChildRelations()
		{
			foreach (TDataRelation relation in fChildRelations)
			{
				relation.fResolvedOnTableRead = true;
			}
		}

		/// <summary>
		/// Sets the current read position at the start of the table.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void First()
		{
			DbReader.BaseStream.Seek(fDataAddress, SeekOrigin.Begin);
		}

		/// <summary>
		/// Reads the next row and advances the read postion.
		/// </summary>
		/// <returns>A TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow ReadNext()
		{
			return ReadRow();
		}

		/// <summary>
		/// Reads the row at the address.
		/// </summary>
		/// <param name="RowAddress">the offset in the Db file.</param>
		/// <returns>A TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow GetRow(uint RowAddress)
		{
			return ReadRow(RowAddress);
		}

		/// <summary>
		/// Opens the table for reading. The underlying Db file must exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Open()
		{
			if (fActive)
			{
				return;
			}

			ReadDataAddress();
            First();
            fActive = true;
		}

		/// <summary>
		/// Closes the table file. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			if (fDbStream != null)
			{
				fDbStream.Close();
				fDbStream = null;
			}
			fDbReader = null;
			fDbWriter = null;
			if (fMemoStream != null)
			{
				fMemoStream.Close();
				fMemoStream = null;
			}
			fMemoReader = null;
			fMemoWriter = null;
			fActive = false;
		}

        public TDataSet DataSet
		{
            get { return fDataSet; }
        }

        public bool Active
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
				{
					Open();
				}
				else
				{
					Close();
				}
			}
        }
        

		/// <summary>
		/// Provides access to the column collection.
		/// </summary>
		/// <seealso cref="TDataColumnCollection"/>
		public TDataColumnCollection Columns
		{
            get { return fColumns; }
        }

        /// <summary>
		/// The property contains table name. Using this name, you can search
		/// for a table within a data set.
		/// </summary>
        public string TableName
		{
            get { return fTableName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ 
				this.fTableName = value; 
			}
        }

		/// <summary>
		/// Provides access to the chile relations collection.
		/// </summary>
        public List<TDataRelation> ChildRelations
		{
            get { return fChildRelations; }
        }

		/// <summary>
		/// Provides access to the parent relations collection.
		/// </summary>
        public List<TDataRelation> ParentRelations
		{
            get { return fParentRelations; }
        }

		/// <summary>
		/// Provides access to the table ordinal number.
		/// </summary>
        public int Ordinal
		{
            get { return fOrdinal; }
        }

		/// <summary>
		/// Provides access to the indexes collection.
		/// </summary>
		/// <seealso cref="TDataIndexCollection"/>
        public TDataIndexCollection Indexes
		{
            get { return fIndexes; }
        }

		/// <summary>
		/// Provides access to the primary index. Is null if none defined.
		/// </summary>
		/// <seealso cref="TDataIndex"/>
        public TDataIndex PrimaryIndex
		{
            get { return fPrimaryIndex; }
        }

		/// <summary>
		/// Indicates if a table has calculated fields within.
		/// </summary>
        public bool HasCalculatedFields
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (fColumns.Count <= 0)
				{
					return false;
				}
				// This checks only the last column, which relies on calculated columns being
				// placed after the others.
				return fColumns[fColumns.Count-1].Calculated;
			}
		}

		/// <summary>
		/// Indicates if a table has the primary index. It is mostly a cosmetic property.
		/// </summary>
        public bool HasPrimaryIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (fPrimaryIndex != null);
			}
		}

		/// <summary>
		/// The IDbCommand object assigned to the table.
		/// </summary>
        public IDbCommand DbCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fDbCommand;
			}
		}

		/// <summary>
		/// The IDataReader object assigned to the table.
		/// </summary>
        public IDataReader DataReader
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return fDataReader;
			}
		}

		/// <summary>
		/// Attempts to recusrively find the table that is a child to this one.
		/// </summary>
		/// <param name="table">Table to start from</param>
		/// <param name="result">List of relations found</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool FindChildRelation(TDataTable table, List<TDataRelation> result)
		{
			foreach (TDataRelation relation in table.fChildRelations)
			{
				if (relation.fChildTable == this)
				{
					result.Add(relation);
					return true;
				}
			}
			// Depth-first search: direct children are checked first, and then the search recurses.
			// The result list is built from this table outward, so the relation nearest to this
			// table comes first.
			foreach (TDataRelation relation in table.fChildRelations)
			{
				if (FindChildRelation(relation.fChildTable, result))
				{
					result.Add(relation);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Attempts to build up a chain of child relations leading to the specified table.
		/// </summary>
		/// <param name="DataTable">a table searched for</param>
		/// <returns>returns the list or null</returns>
		/// <remarks>
		/// This task, (finding the path) is NP-hard and is normally not needed in production code.
		/// However, we need to communicate subtable calculation source with dimension and result
		/// columns, which are not children of the fact table.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<TDataRelation> BuildMasterPath(TDataTable DataTable)
		{
			List<TDataRelation> result = new List<TDataRelation>();
			FindChildRelation(DataTable, result);
			if (result.Count <= 0)
			{
				return null;
			}
			else
			{
				return result;
			}
		}

		/// <summary>
		/// Attempts to build up a chain of child relations leading to the specified table.
		/// </summary>
		/// <param name="TableName">name of table searched for</param>
		/// <returns>returns the list or null</returns>
		/// <seealso cref="BuildMasterPath(TDataTable)"/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<TDataRelation> BuildMasterPath(string TableName)
		{
			TDataTable Table = fDataSet.fTables[TableName];
			return BuildMasterPath(Table);
		}

		/// <summary>
		/// Finds a relation that uses specified child table and returns this TDataRelation object.
		/// </summary>
		/// <param name="DataTable">child table</param>
		/// <returns>TDataRelation object or null if none found</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRelation FindParentRelation(TDataTable DataTable)
		{
			if (DataTable == null)
			{
				return null;
			}
			foreach (TDataRelation relation in this.fParentRelations)
			{
				if (relation.fParentTable == DataTable)
				{
					return relation;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds a relation by the specified name of its child table.
		/// </summary>
		/// <param name="TableName">A name of a child table to search the relation object for.</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRelation FindParentRelation(string TableName)
		{
			TDataTable table = fDataSet.fTables[TableName];
			if (table == null)
			{
                throw new OlapCubeException(String.Format(OLAPRes.rsecTableNotFound, TableName));
			}
			return FindParentRelation(table);
		}

		/// <summary>
		/// Build up a sorted and indexed list of column data from the desired column.
		/// </summary>
		/// <param name="ColumnIndex">Index (ordinal number) of the column desired.</param>
		/// <param name="ColumnType">This returns system dependent data type (C# type).</param>
		/// <returns>List containing column values sorted and indexed.</returns>
		/// <seealso cref="GetSortedFieldData(TDataColumn)"/>
		/// <remarks>
		/// This is an amazingly expensive method from the resources standpoint! It sorts field data.
		/// However, in many cases (e.g. Denali type dimensions) a sorted list is needed to build unique
		/// values of a dimension and the sorted array is an ideal structure for this.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
        internal List<TSortedColumnDataItem> GetSortedFieldData(int ColumnIndex, out Type ColumnType)
		{
			TDataColumn column = fColumns[ColumnIndex];
			ColumnType = (column.fDataType);
			return GetSortedFieldData(column);
		}

		/// <summary>
		/// Build up a sorted and indexed list of column data from the desired column.
		/// </summary>
		/// <param name="Column">TDataColumn representing the desired column.</param>
		/// <returns>List containing column values sorted and indexed.</returns>
		/// <remarks>
		/// This is a similar method to GetSortedFieldData(int ColumnIndex, out System.Type ColumnType).
		/// Please refer to this method for information.
		/// </remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal List<TSortedColumnDataItem> GetSortedFieldData(TDataColumn Column)
		{
			List<TSortedColumnDataItem> result = new List<TSortedColumnDataItem>();
			TDataRow dr;
			First();
			while ((dr = ReadNext()) != null)
			{
				object data = dr.fdata[Column.fOrdinal];
				if (data != null)
				{
					result.Add(new TSortedColumnDataItem(data, dr.fRowIndex, dr.fRowAddress));
				}
            }
            result.Sort();
            return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GenerateHash(IList<object> data, List<int> KeyColumns)
		{
			StringBuilder sb = new StringBuilder(128);
			sb.Append(':');
			for (int i = 0; i < KeyColumns.Count; i++)
			{
				TDataColumn column = fColumns[KeyColumns[i]];
				// Values are matched to key columns by position, and null becomes an empty slot.
				// For example, (5, null) gives ":5::". This must produce the same text as
				// TDataRow.GenerateHash for a lookup to succeed.
				if (data[i] == null)
				{
					sb.Append(':');
				}
				else
				{
					sb.Append(Convert.ChangeType(data[i], column.DataType)).Append(':');
				}
			}
			return sb.ToString();
		}


		/// <summary>
		/// Finds a row in the specified index by key values specified.
		/// </summary>
		/// <param name="DataIndex">TDataIndex object to search in.</param>
		/// <param name="Values">A List&lt;object&gt; list that contains the values to search for.
		/// The list shall contain the values (virtually) corresponding to the key fields in the
		/// index specified, i.e. the list length shall be greater  or equal to the number of key 
		/// fields in the index specified.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(TDataIndex DataIndex, IList<object> Values)
		{
			if (DataIndex == null || DataIndex.fKeyColumns.Count == 0)
			{
				return null;
			}
			if (Values.Count < DataIndex.fKeyColumns.Count)
			{
                throw new OlapCubeException(
                    String.Format(OLAPRes.rsecWrongKey, TableName));
            }
			string hash = GenerateHash(Values, DataIndex.fKeyColumns);
			return FindHash(DataIndex, hash);
		}

		/// <summary>
		/// Finds a row in the index by its name and key values specified.
		/// </summary>
		/// <param name="IndexName">Name of an index to search in.</param>
		/// <param name="Values">A List&lt;object&gt; list that contains the values to search for.
		/// The list shall contain the values (virtually) corresponding to the key fields in the
		/// index specified, i.e. the list length shall be greater  or equal to the number of key 
		/// fields in the index specified.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(string IndexName, IList<object> Values)
		{
			TDataIndex index = fIndexes[IndexName];
			if (index == null)
			{
                throw new OlapCubeException(
                    String.Format(OLAPRes.rsecIndexNotFound, TableName, IndexName));
			}
			return FindRow(index, Values);
		}

		/// <summary>
		/// Finds a row in the index by key value specified.
		/// </summary>
		/// <param name="DataIndex">TDataIndex object to search in.</param>
		/// <param name="Value">Scalar value to search for.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(TDataIndex DataIndex, Object Value)
		{
			return FindRow(DataIndex, new Object[] {Value});
		}

		/// <summary>
		/// Finds a row in the index by its name value specified.
		/// </summary>
		/// <param name="IndexName">Name of an index to search in.</param>
		/// <param name="Value">Scalar value to search for.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(string IndexName, Object Value)
		{
			return FindRow(IndexName, new Object[] { Value });
		}

		/// <summary>
		/// Finds a row in the PRIMARY index by key value specified.
		/// </summary>
		/// <param name="Value">Scalar value to search for.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(object Value)
		{
			return FindRow(new Object[] { Value });
		}

		/// <summary>
		/// Finds a row in the specified index by key values specified.
		/// </summary>
		/// <param name="Values">A List&lt;object&gt; list that contains the values to search for.
		/// The list shall contain the values (virtually) corresponding to the key fields in the
		/// index specified, i.e. the list length shall be greater  or equal to the number of key 
		/// fields in the index specified.</param>
		/// <returns>TDataRow object.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRow(IList<object> Values)
		{
			if (fPrimaryIndex != null)
			{
                return FindRow(fPrimaryIndex, Values);
			}
			else if (fIndexes.Count > 0)
			{
				// Without a primary index, the first index is used.
				return FindRow(fIndexes[0], Values);
			}
			else
			{
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TDataRow FindRowByKeyFields(string KeyFields, IList<object> Values)
		{
			TDataIndex index = fIndexes.GetIndexByKeyFields(KeyFields);
			if (index == null)
			{
                throw new OlapCubeException(
                    String.Format(OLAPRes.rsecIndexNotFound, TableName, KeyFields));
			}
			return FindRow(index, Values);
		}

		#region Streaming
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IStreamedObject.WriteStream(BinaryWriter writer, Object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tsTable);
            // The options object is cast straight to bool, so a non-null, non-bool value throws
            // here.
            bool exportDataFiles = options != null && (bool)options;
            TStreamUtils.WriteTag(writer, Tags.tsExportData);
            TStreamUtils.WriteBoolean(writer, exportDataFiles);
            TStreamUtils.WriteTag(writer, Tags.tsTableName);
            TStreamUtils.WriteString(writer, fTableName);
            if (fOriginalTable != null)
            {
                TStreamUtils.WriteTag(writer, Tags.tsOriginalTableName);
                TStreamUtils.WriteString(writer, fOriginalTable.TableName);
            }
            TStreamUtils.WriteStreamedObject(writer, fColumns, Tags.tsColumns);
            TStreamUtils.WriteStreamedObject(writer, fIndexes, Tags.tsIndexes, options);
            for (int i = 0; i < fSelfRelationColumns.Count; i++)
            {
                TStreamUtils.WriteTag(writer, Tags.tsSelfRelationColumn);
                TStreamUtils.WriteInt32(writer, fSelfRelationColumns[i]);
            }
            TStreamUtils.WriteTag(writer, Tags.tsDbStreamSize);
            TStreamUtils.WriteInt64(writer, fDbStreamSize);

            if (exportDataFiles)
            {
                // Raw file contents are embedded only when export is requested; otherwise the
                // reader relies on the files already present in the working directory.
                TStreamUtils.WriteStream(writer, DbReadStream, Tags.tsDbStream);

                if (HasMemoFile)
                {
                    TStreamUtils.WriteStream(writer, MemoReadStream, Tags.tsMemoStream);
                }
            }
            if (fUsedInCube)
            {
                TStreamUtils.WriteTag(writer, Tags.tsUsedInCube);
                TStreamUtils.WriteBoolean(writer, fUsedInCube);
            }
            if (fLevelsCount > 1)
            {
                TStreamUtils.WriteTag(writer, Tags.tsAdditionalLevelCount);
                TStreamUtils.WriteInt32(writer, fLevelsCount);
            }
            TStreamUtils.WriteTag(writer, Tags.tsEnd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IStreamedObject.ReadStream(BinaryReader reader, Object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tsTable);
            bool hasStreams = false;
            bool done = false;
            while (!done)
            {
                Tags tag = TStreamUtils.ReadTag(reader);
                switch (tag)
                {
                    case Tags.tsTableName:
                        fTableName = TStreamUtils.ReadString(reader);
                        break;
                    case Tags.tsOriginalTableName:
                        TStreamUtils.ReadString(reader);
                        break;
                    case Tags.tsColumns:
                        TStreamUtils.ReadStreamedObject(reader, fColumns);
                        break;
                    case Tags.tsIndexes:
                        TStreamUtils.ReadStreamedObject(reader, fIndexes);
                        // The primary index is found again by its reserved name, because object
                        // references are not streamed.
                        fPrimaryIndex = fIndexes[Info.rsPrimaryIndexName];
                        break;
                    case Tags.tsSelfRelationColumn:
                        if (fSelfRelationColumns == null)
                        {
                            fSelfRelationColumns = new List<int>();
                        }
                        int temp = TStreamUtils.ReadInt32(reader);
                        fSelfRelationColumns.Add(
                            temp
                            );
                        break;
                    case Tags.tsDbStreamSize:
                        fDbStreamSize = TStreamUtils.ReadInt64(reader);
                        break;
                    case Tags.tsDbStream:
                        {
                            fDataSet.fWorkingDirectory.CreateDatasetDirectory();
                            Stream dbstream = DbWriteStream;
                            // An existing file is truncated first, so stale bytes after the
                            // imported data cannot remain.
                            dbstream.SetLength(0);
                            dbstream.Seek(0, SeekOrigin.Begin);
                            TStreamUtils.ReadStream(reader, dbstream);
                            dbstream.Flush();
                            hasStreams = true;
                        }
                        break;
                    case Tags.tsMemoStream:
                        {
                            fDataSet.fWorkingDirectory.CreateDatasetDirectory();
                            Stream memostream = MemoWriteStream;
                            memostream.SetLength(0);
                            memostream.Seek(0, SeekOrigin.Begin);
                            TStreamUtils.ReadStream(reader, memostream);
                            memostream.Flush();
                        }
                        break;
                    case Tags.tsUsedInCube:
                        fUsedInCube = TStreamUtils.ReadBoolean(reader);
                        break;
                    case Tags.tsAdditionalLevelCount:
                        fLevelsCount = TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.tsEnd:
                        done = true;
                        // The table is marked active without opening streams. The header is
                        // re-read only if the data file was restored from this stream.
                        fActive = true;
                        // tsEnd marks the end of the table object and all data in the file is read already.
                        if (hasStreams)
                        {
                            ReadDbHeader();
                        }
                        break;
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
		#endregion
	}
}
