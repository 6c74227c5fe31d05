/*
 * Stores a cube's fact records and persists them in two formats. Each record holds one member per
 * level, one value per measure, and a date slot for each level that is time-typed or has a BI
 * members type. For .NET serialization the record list is not serialized; the OnSerializing hook
 * packs it into a MemoryStream field, which is serialized in its place. After deserialization,
 * fCube must be reassigned and then RestoreMembers called to rebuild the records. IStreamedObject
 * instead writes a tagged stream with counts and per-record items, including dates, and reads it
 * back tag by tag.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
    [Serializable]
    internal class TInternalFactTable : IStreamedObject
    {
        /// <summary>
        /// Not serialized, so after deserialization it must be set again before RestoreMembers or
        /// ReadStream, because both resolve member IDs through fCube.FLevelsList.
        /// </summary>
        [NonSerialized]
        internal TOLAPCube fCube;

        /// <summary>
        /// Length of each record's member array; both read paths restore it from the stream before
        /// creating records.
        /// </summary>
        [NonSerialized]
        internal int fLevelCount;
        [NonSerialized]
        internal int fMeasureCount;

        /// <summary>
        /// Non-null only between Serializing and Serialized, and after deserialization until
        /// RestoreMembers consumes it.
        /// </summary>
        private MemoryStream stream;
        /// <summary>
        /// Maps a level index to a date slot, or -1 if the level has none. For example, levels
        /// [time, plain, BI] give [0, -1, 1] with dateCount 2. It stays null when the constructor
        /// finds no usable level list.
        /// </summary>
        private int[] dateIndexes;
        private int dateCount = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteRecords(BinaryWriter writer)
        {
            // Layout: record count, level count, measure count, then per record its ignore flag,
            // member IDs and measures. This format carries no dates.
            int t;
            writer.Write(fRecords.Count);
            writer.Write(fLevelCount);
            writer.Write(fMeasureCount);
            foreach (TInternalFactTableItem rec in fRecords)
            {
                writer.Write(rec.fIgnore);
                foreach (TCubeMember member in rec.fMembers)
                {
                    // A null member is stored as -1, and ReadRecords turns any negative ID back
                    // into null.
                    if (member != null)
                        t = member.ID;
                    else
                        t = -1;
                    writer.Write(t);
                }
                foreach (Object obj in rec.fMeasures)
                {
                    TStreamUtils.WriteObject(writer, obj);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadRecords(BinaryReader reader)
        {
            // A new list is assigned because a deserialized instance does not run field
            // initializers, so fRecords is null at this point.
            fRecords = new List<TInternalFactTableItem>();

            int recCount = reader.ReadInt32();
            fLevelCount = reader.ReadInt32();
            fMeasureCount = reader.ReadInt32();
            // Slot j of a record belongs to levelsList[j], so the cube's level order must match
            // the order used when writing.
            List<TCubeLevel> levelsList = fCube.FLevelsList;
            for (int i = 0; i < recCount; i++)
            {
                // Add sizes the arrays from fLevelCount and fMeasureCount, which were just read
                // from the header.
                TInternalFactTableItem item = Add();
                item.fIgnore = reader.ReadBoolean();
                for (int j = 0; j < fLevelCount; j++)
                {
                    int memberID = reader.ReadInt32();
                    if (memberID >= 0)
                    {
                        TCubeLevel lev = levelsList[j];
                        TCubeMember member = lev.GetMemberByID(memberID);
                        item.fMembers[j] = member;
                    }
                    else
                        item.fMembers[j] = null;
                }
                for (int j = 0; j < fMeasureCount; j++)
                {
                    item.fMeasures[j] = TStreamUtils.ReadObject(reader);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RestoreMembers()
        {
            // Rewinds so reading starts at the header wherever the stream position was left.
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            ReadRecords(reader);
            // Drops the buffer once the records are rebuilt, so a second call would find no
            // stream.
            stream = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [OnSerializing]
        private void Serializing(StreamingContext context)
        {
            // Snapshots the current records into the serialized stream field, since fRecords
            // itself is skipped by the formatter.
            stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            WriteRecords(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [OnSerialized]
        private void Serialized(StreamingContext context)
        {
            // Releases the snapshot once serialization finishes.
            stream = null;
        }

        [NonSerialized]
        internal List<TInternalFactTableItem> fRecords = new List<TInternalFactTableItem>();

        /// <summary>
        /// Builds only the date mapping. fLevelCount and fMeasureCount remain 0 until a read path
        /// sets them, so records added before then have empty arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TInternalFactTable(TOLAPCube Cube)
        {
            fCube = Cube;
            if (Cube != null && Cube.FLevelsList != null && Cube.FLevelsList.Count > 0)
            {
                int cnt = Cube.FLevelsList.Count;
                dateIndexes = new int[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    if ((Cube.FLevelsList[i].FLevelType == Common.THierarchyDataType.hdtTime) || (Cube.FLevelsList[i].BIMembersType != TBIMembersType.bimBIMembersNone))
                    {
                        dateIndexes[i] = dateCount;
                        dateCount++;
                    }
                    else
                        dateIndexes[i] = -1;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TInternalFactTable(TOLAPCube Cube, int LevelCount, int MeasureCount)
        {
            // A cube with zero levels is rejected.
            if (LevelCount == 0)
                throw new OlapCubeException(string.Format(OLAPRes.rsecNoHierarchiesInCube));
            fCube = Cube;
            fLevelCount = LevelCount;
            fMeasureCount = MeasureCount;
            // The date mapping is built only when the cube's level count equals LevelCount;
            // otherwise dateIndexes stays null and dateCount 0.
            if (Cube != null && Cube.FLevelsList != null && Cube.FLevelsList.Count == LevelCount)
            {
                dateIndexes = new int[LevelCount];
                for (int i = 0; i < LevelCount; i++)
                {
                    if ((Cube.FLevelsList[i].FLevelType == Common.THierarchyDataType.hdtTime) || (Cube.FLevelsList[i].BIMembersType != TBIMembersType.bimBIMembersNone))
                    {
                        dateIndexes[i] = dateCount;
                        dateCount++;
                    }
                    else
                        dateIndexes[i] = -1;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TInternalFactTableItem Add()
        {
            // Every item receives the same dateIndexes array and uses dateCount to size its date
            // storage.
            TInternalFactTableItem result = new TInternalFactTableItem(fLevelCount, fMeasureCount, dateIndexes, dateCount);
            fRecords.Add(result);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            fRecords.Clear();
        }

#region IStreamObject Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IStreamedObject.WriteStream(BinaryWriter writer, Object options)
        {
            // Sequence: start tag, the three counts, an optional dateCount, one factTableItem per
            // record, then the end tag.
            TStreamUtils.WriteTag(writer, Tags.facttable | Tags.start);
            TStreamUtils.WriteTag(writer, Tags.recordCount);
            TStreamUtils.WriteInt32(writer, fRecords.Count);
            TStreamUtils.WriteTag(writer, Tags.levelCount);
            TStreamUtils.WriteInt32(writer, fLevelCount);
            TStreamUtils.WriteTag(writer, Tags.measureCount);
            TStreamUtils.WriteInt32(writer, fMeasureCount);
            
            // When noDataSteamed is nonzero, only the counts are written and records are omitted.
            if (fCube.noDataSteamed == 0)
            {
                // Written only when date slots exist. Its presence tells ReadStream to expect date
                // values after each record's measures.
                if (dateCount > 0)
                {
                    TStreamUtils.WriteTag(writer, Tags.dateCount);
                    TStreamUtils.WriteInt32(writer, dateCount);
                }
                for (int i = 0; i < fRecords.Count; i++)
                {
                    int t;
                    TInternalFactTableItem record = fRecords[i];
                    TStreamUtils.WriteTag(writer, Tags.factTableItem);
                    writer.Write(record.fIgnore);
                    foreach(TCubeMember member in record.fMembers)
                    {
                        if (member != null)
                            t = member.ID;
                        else
                            t = -1;
                        writer.Write(t);
                    }
                    foreach (Object obj in record.fMeasures)
                    {
                        TStreamUtils.WriteObject(writer, obj);
                    }
                    if (dateCount > 0)
                    {
                        // Dates follow level order, one Int64 from ToBinary per level with a slot,
                        // matching the loop in ReadStream.
                        for(int j=0; j<dateIndexes.Length; j++)
                        {
                            if (dateIndexes[j] >= 0)
                                writer.Write(record.GetDate(j).ToBinary());
                        }
                    }
                }
            }
            TStreamUtils.WriteTag(writer, Tags.facttable | Tags.end);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IStreamedObject.ReadStream(BinaryReader reader, Object options)
        {
            bool hasDate = false;
            TStreamUtils.CheckTag(reader, Tags.facttable | Tags.start);
            // fRecords is null on an instance produced by deserialization, so it is created here
            // instead of cleared.
            if (fRecords == null)
                fRecords = new List<TInternalFactTableItem>();
            else
                fRecords.Clear();
            bool needStop = false;

            while (!needStop)
            {
                Tags varTag = TStreamUtils.ReadTag(reader);
                switch (varTag)
                {
                    case Tags.recordCount:
                        // The record count is read and discarded; records are created per
                        // factTableItem tag instead.
                        TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.levelCount:
                        fLevelCount = TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.measureCount:
                        fMeasureCount = TStreamUtils.ReadInt32(reader);
                        break;
                    case Tags.dateCount:
                        {
                            int t = TStreamUtils.ReadInt32(reader);
                            hasDate = t > 0;
                        }
                        break;
                    case Tags.factTableItem:
                        // Arrays are sized from the counts read so far, so levelCount and
                        // measureCount must come before any item, as WriteStream writes them.
                        TInternalFactTableItem record = Add();
                        record.fIgnore = reader.ReadBoolean();
                        List<TCubeLevel> levels = fCube.FLevelsList;
                        for (int j = 0; j < fLevelCount; j++)
                        {
                            int memberID = reader.ReadInt32();
                            if (memberID >= 0)
                            {
                                TCubeLevel lev = levels[j];
                                TCubeMember member = null;
                                // A member ID that cannot be resolved leaves that slot null
                                // instead of ending the read.
                                try
                                {
                                    member = lev.GetMemberByID(memberID);
                                }
                                catch  { } ;
                                record.fMembers[j] = member;
                            }
                            else
                                record.fMembers[j] = null;
                        }
                        for (int j = 0; j < fMeasureCount; j++)
                        {
                            record.fMeasures[j] = TStreamUtils.ReadObject(reader);
                        }
                        // Dates are read only when the stream declared them and this table has its
                        // own date slots.
                        if (hasDate && (dateCount > 0))    
                        {
                            for (int j = 0; j < dateIndexes.Length; j++)
                            {
                                if (dateIndexes[j] >= 0)
                                    record.SetDate(j, DateTime.FromBinary(reader.ReadInt64()));
                            }
                        }
                        break;
                    case Tags.facttable | Tags.end:
                        needStop = true;
                        break;
                    default:
                        // Any tag not handled above has its value skipped, so reading continues at
                        // the next tag.
                        TStreamUtils.SkipValue(reader) ;
                        break;
                }
            }
        }

#endregion
    }
}
