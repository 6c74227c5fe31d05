/*
 * Saves and restores the state of an OLAP cube in a tagged binary stream, and keeps per-table
 * editor positions plus a small event-args type. The two cube structs write each part under its
 * own tag and end with an end tag. Their readers loop over tags until that end tag and fill the
 * cube's fields directly. Order matters on read: the fact table is looked up in the data set's
 * tables, and saved levels are resolved through the dimensions. The writers emit the data set
 * before the fact table name, and the dimensions before the level list.
 */
namespace SydeMex.CyriTia.WPF.Desktop
{
    using SydeMex.CyriTia.WPF.Common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;

    /// <summary>
    /// Keeps one saved point per table name, found by linear search, next to editor layout values
    /// (size, scroll rectangle, form location) that travel with the list.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TCubeTablePositions : List<TCubeTablePosition>
    {
        private bool _AutoPlaced;
        private Size _EditorSize;
        private Rect _ScrollValue;
        private Point _FormLocation;

        public bool HandPlaced
        {
            get { return this._AutoPlaced; }
            set { this._AutoPlaced = value; }
        }

        public Size EditorSize
        {
            get { return this._EditorSize; }
            set { this._EditorSize = value; }
        }

        public Rect ScrollValue
        {
            get { return this._ScrollValue; }
            set { this._ScrollValue = value; }
        }

        public Point FormLocation
        {
            get { return this._FormLocation; }
            set { this._FormLocation = value; }
        }

        public TCubeTablePositions()
        {
            this._AutoPlaced = false;
        }

        private void AddTableData(string ATableName, Point ATablePosition)
        {
            base.Add(new TCubeTablePosition(ATableName, ATablePosition));
        }

        /// <summary>
        /// Returns the first entry whose name matches exactly, comparing ordinally and
        /// case-sensitively. An unknown name gives (0,0), which cannot be told apart from a table
        /// stored at the origin.
        /// </summary>
        public Point Location(string ATableName)
        {
            foreach (TCubeTablePosition position in this)
            {
                if (position.Name == ATableName)
                {
                    return position.Position;
                }
            }
            return new Point(0.0, 0.0);
        }

        /// <summary>
        /// For an existing entry, the stored point is the given location shifted by the scroll
        /// rectangle's top-left. With a scroll offset of (100,50), (10,20) is stored as (110,70). A
        /// name not yet present is appended with the location exactly as given.
        /// </summary>
        public void UpdatePos(string ATableName, Point ALocation)
        {
            foreach (TCubeTablePosition position in this)
            {
                if (position.Name == ATableName)
                {
                    position.Position = new Point(ALocation.X + this.ScrollValue.Location.X, ALocation.Y + this.ScrollValue.Location.Y);
                    return;
                }
            }
            base.Add(new TCubeTablePosition(ATableName, ALocation));
        }

        /// <summary>
        /// Uses the same exact-name match as Location and UpdatePos, so a name found here is the
        /// one those methods act on.
        /// </summary>
        public bool Contain(string ATableName)
        {
            foreach (TCubeTablePosition position in this)
            {
                if (position.Name == ATableName)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A reference type, so setting Position on an item reached through the list's enumerator
    /// changes the stored entry itself; UpdatePos relies on this.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TCubeTablePosition
    {
        private string fName;
        private Point fPosition;

        public TCubeTablePosition(string name, Point position)
        {
            this.fName = "";
            this.fPosition = new Point();
            this.fName = name;
            this.fPosition = position;
        }

        /// <summary>
        /// A parameterless instance is named "Unnamed" and placed at the origin.
        /// </summary>
        public TCubeTablePosition()
        {
            this.fName = "";
            this.fPosition = new Point();
            this.fName = "Unnamed";
            this.fPosition = new Point(0.0, 0.0);
        }

        public string Name
        {
            get { return this.fName; }
            set { this.fName = value; }
        }

        public Point Position
        {
            get { return this.fPosition; }
            set { this.fPosition = value; }
        }
    }

    public class FilterDataSourceEventArgs : EventArgs
    {
        private object fDataSource;

        public object DataSource
        {
            get { return this.fDataSource; }
            set { this.fDataSource = value; }
        }
    }

    /// <summary>
    /// Holds only a cube reference. Every copy of the struct reads and writes the same cube's data
    /// set and fact tables.
    /// </summary>
    public struct OLAPCubeDataPerm : IStreamedObject
    {
        internal TOLAPCube fCube;

        internal OLAPCubeDataPerm(TOLAPCube cube)
        {
            this.fCube = cube;
        }

        /// <summary>
        /// Writes the data set, then the internal fact table, then the fact table's name, so a
        /// reader can resolve that name against tables it has already loaded.
        /// </summary>
        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataPerm);
            TStreamUtils.WriteStreamedObject(writer, this.fCube.fDataSet, Tags.tgOLAPCubeDataPerm_DataSet);
            // The data set's files are closed after the data set is serialized and before the
            // internal fact table is written.
            this.fCube.fDataSet.CloseFiles();
            TStreamUtils.WriteStreamedObject(writer, this.fCube.fInternalFactTable, Tags.tgOLAPCubeDataPerm_InternalFactTable);
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataPerm_FactTableName);
            TStreamUtils.WriteString(writer, this.fCube.fFactTable.TableName);
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataPerm_EOT);
        }

        /// <summary>
        /// Tags may arrive in any order and are handled until the end tag. The method only returns
        /// once that end tag is read.
        /// </summary>
        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgOLAPCubeDataPerm);
            bool finished = false;
            while (!finished)
            {
                Tags tag = TStreamUtils.ReadTag(reader);
                switch (tag)
                {
                    // A name value is read and discarded, so the stream stays positioned on the
                    // next tag.
                    case Tags.tgOLAPCubeDataPerm_Name:
                        TStreamUtils.ReadString(reader);
                        break;
                    case Tags.tgOLAPCubeDataPerm_DataSet:
                        // Reuses the cube's existing data set when there is one, and creates one
                        // bound to the cube only when it is null.
                        if (this.fCube.fDataSet == null)
                        {
                            this.fCube.fDataSet = new TDataSet(this.fCube);
                        }
                        TStreamUtils.ReadStreamedObject(reader, this.fCube.fDataSet);
                        break;
                    case Tags.tgOLAPCubeDataPerm_InternalFactTable:
                        if (this.fCube.fInternalFactTable == null)
                        {
                            this.fCube.fInternalFactTable = new TInternalFactTable(this.fCube);
                        }
                        TStreamUtils.ReadStreamedObject(reader, this.fCube.fInternalFactTable);
                        break;
                    // Looks the name up in the data set's tables. This needs the data set tag to
                    // have come earlier in the stream.
                    case Tags.tgOLAPCubeDataPerm_FactTableName:
                        string tableName = TStreamUtils.ReadString(reader);
                        this.fCube.fFactTable = this.fCube.fDataSet.fTables[tableName];
                        break;
                    case Tags.tgOLAPCubeDataPerm_EOT:
                        finished = true;
                        break;
                    // Any other tag has its value skipped, so it does not stop the loop.
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Serializes the cube's current structure: measures, dimensions, active flag and an ordered
    /// list of levels stored by unique name.
    /// </summary>
    public struct OLAPCubeDataVar : IStreamedObject
    {
        internal TOLAPCube fCube;

        internal OLAPCubeDataVar(TOLAPCube cube)
        {
            this.fCube = cube;
        }

        void IStreamedObject.WriteStream(BinaryWriter writer, object options)
        {
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataVar);
            TStreamUtils.WriteStreamedObject(writer, this.fCube.fMeasures, Tags.tgOLAPCubeDataVar_Measures);
            TStreamUtils.WriteStreamedObject(writer, this.fCube.FDimensions, Tags.tgOLAPCubeDataVar_Dimensions);
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataVar_Active);
            TStreamUtils.WriteBoolean(writer, this.fCube.Active);
            // The level list is written only when it has entries; an empty list leaves out the tag
            // entirely.
            if (this.fCube.FLevelsList.Count > 0)
            {
                TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataVar_LevelsList);
                TStreamUtils.WriteInt32(writer, this.fCube.FLevelsList.Count);
                foreach (TCubeLevel level in this.fCube.FLevelsList)
                {
                    // A null slot is written as an empty string, so the written count still equals
                    // the number of names that follow.
                    if (object.ReferenceEquals(level, null))
                    {
                        TStreamUtils.WriteString(writer, "");
                    }
                    else
                    {
                        TStreamUtils.WriteString(writer, level.UniqueName);
                    }
                }
            }
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCubeDataVar_EOT);
        }

        void IStreamedObject.ReadStream(BinaryReader reader, object options)
        {
            TStreamUtils.CheckTag(reader, Tags.tgOLAPCubeDataVar);
            // Dimensions, measures and levels are cleared first, so the stream's contents replace
            // the cube's rather than being added to them.
            this.fCube.FDimensions.Clear();
            this.fCube.fMeasures.Clear();
            this.fCube.FLevelsList.Clear();
            bool finished = false;
            while (!finished)
            {
                Tags tag = TStreamUtils.ReadTag(reader);
                switch (tag)
                {
                    case Tags.tgOLAPCubeDataVar_Active:
                        // Both active fields receive the same stored value.
                        this.fCube.FActive = TStreamUtils.ReadBoolean(reader);
                        this.fCube.fActive = this.fCube.FActive;
                        break;
                    case Tags.tgOLAPCubeDataVar_Dimensions:
                        TStreamUtils.ReadStreamedObject(reader, this.fCube.FDimensions);
                        break;
                    case Tags.tgOLAPCubeDataVar_Measures:
                        TStreamUtils.ReadStreamedObject(reader, this.fCube.fMeasures);
                        break;
                    // Each name is resolved through the dimensions read earlier, and the result is
                    // added in stream order, keeping the saved level positions.
                    case Tags.tgOLAPCubeDataVar_LevelsList:
                        int count = TStreamUtils.ReadInt32(reader);
                        for (int i = 0; i < count; i++)
                        {
                            string uniqueName = TStreamUtils.ReadString(reader);
                            this.fCube.FLevelsList.Add(this.fCube.FDimensions.FindLevel(uniqueName));
                        }
                        break;
                    case Tags.tgOLAPCubeDataVar_EOT:
                        finished = true;
                        break;
                    default:
                        TStreamUtils.SkipValue(reader);
                        break;
                }
            }
        }
    }
}
