using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
    /// <summary>
    /// The desktop cube. Activating it reads the tables its measures and hierarchies use from the
    /// data source (DataSet) into files of a working directory, makes the members of every level
    /// from the fact rows and keeps one internal fact table record per fact row.
    /// </summary>
    public class TOLAPCube : TCyriTia
    {
        internal bool fActive;
        internal GenericDataSet fDataSource;
        internal TDataSet fDataSet;
        internal TDataTable fFactTable;
        internal TInternalFactTable fInternalFactTable;
        /// <summary>When not zero, saving writes no internal fact table records.</summary>
        internal int noDataSteamed;
        /// <summary>Set while a chart is connected: self-related tables then count their levels.</summary>
        internal bool HasChartConnection;

        private string fFactTableName = "";
        private readonly TCubeTablePositions fCubeTablePositions = new TCubeTablePositions();
        private readonly List<TableAdapterInfo> fTableAdapters = new List<TableAdapterInfo>();

        // Per level of FLevelsList: the name, key and date columns and the path from the fact
        // table to their table (null for the fact table itself); per measure its fact column.
        private TDataColumn[] fLevelColumns;
        private TDataColumn[] fLevelIDColumns;
        private List<TDataRelation>[] fLevelPaths;
        private TDataColumn[] fLevelDateColumns;
        private TDataColumn[] fMeasureColumns;

        public TOLAPCube()
        {
            fDataSet = new TDataSet(this);
        }

        public event TCalculateFieldEvent OnCalculateField;
        public event EventHandler BeforeReadDatabase;
        public event TAfterReadDatabaseEvent AfterReadDatabase;
        public event TBeforeReadFactTableEvent BeforeReadFactTable;
        public event TOnReadFactTableEvent OnReadFactTable;
        public event TAfterReadFactTableEvent AfterReadFactTable;
        public event TAggregateEvent OnAggregate;
        public event TDefineIndexEvent OnDefineIndex;
        /// <summary>Lets a handler replace the source a table is read from.</summary>
        public event EventHandler<FilterDataSourceEventArgs> FilterDataSource;

        /// <summary>
        /// The data source: a DataSet, a LINQ DataContext, an ObjectContext, or the type name of
        /// one of them.
        /// </summary>
        public object DataSet
        {
            get { return fDataSource == null ? null : fDataSource.Source; }
            set
            {
                if (value == null)
                {
                    fDataSource = null;
                    return;
                }
                GenericDataSet ds = new GenericDataSet();
                ds.SetSource(value, this);
                fDataSource = ds;
            }
        }

        public string FactTableName
        {
            get { return fFactTableName; }
            set { fFactTableName = value ?? ""; }
        }

        public TCubeTablePositions CubeTablePositions
        {
            get { return fCubeTablePositions; }
        }

        /// <summary>Adapters that fill the tables of a DataSet given by type name.</summary>
        public List<TableAdapterInfo> TableAdapters
        {
            get { return fTableAdapters; }
        }

        /// <summary>When set, its GetObjectSet(name) method gives the rows of entity tables.</summary>
        public object DataController { get; set; }

        internal TInternalFactTable InternalFactTable
        {
            get { return fInternalFactTable; }
        }

        public TCubeDimension AddDimension(string DisplayName)
        {
            TCubeDimension result = new TCubeDimension();
            result.Init(this);
            result.DisplayName = DisplayName;
            FDimensions.Add(result);
            return result;
        }

        public TDataTable AddDataTable(DataTable OriginalTable, IDataReader DataReader)
        {
            return fDataSet.AddDataTable(OriginalTable, DataReader);
        }

        public TDataTable AddDataTable(DataTable OriginalTable, IDbCommand DbCommand)
        {
            return fDataSet.AddDataTable(OriginalTable, DbCommand);
        }

        /// <summary>
        /// The cube structure was changed: an active cube is closed, since its data no longer
        /// fits, and the levels are made afresh.
        /// </summary>
        public void MapChanged()
        {
            if (FActive) SetActive(false);
            InitLevels();
        }

        internal override string GetProductID()
        {
            return RadarUtils.rsWpfDesktop;
        }

        internal bool IsDesignMode()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }

        /// <summary>At design time: takes the table structure of a typed DataSet, without data.</summary>
        internal void ApplyDataSet(Type DataSetType)
        {
            DataSet ds = (DataSet)Activator.CreateInstance(DataSetType);
            foreach (DataTable table in ds.Tables)
                fDataSet.AddDataTable(table);
        }

        /// <summary>
        /// Opening needs a fact table name and a data source; it reads the database (see
        /// TDataSet.ReadDatabase). Closing drops the data read and its working directory.
        /// </summary>
        protected override void SetActive(bool Value)
        {
            if (Value)
            {
                if (string.IsNullOrEmpty(fFactTableName))
                    throw new OlapCubeException(OLAPRes.rsecNoSourceTable);
                if (fDataSource == null)
                    throw new OlapCubeException(OLAPRes.rsInvalidDataSource);
                fDataSet.Clear(false);
                try
                {
                    fDataSet.ReadDatabase(fDataSource);
                }
                catch
                {
                    // A failed read leaves no files behind.
                    fDataSet.Clear(false);
                    fDataSet.fWorkingDirectory.DeleteDatasetDirectory();
                    throw;
                }
            }
            else
            {
                fDataSet.Clear(false);
                fDataSet.fWorkingDirectory.DeleteDatasetDirectory();
                fFactTable = null;
                fInternalFactTable = null;
                InitLevels();
            }
            FActive = Value;
            fActive = Value;
        }

        private void InitLevels()
        {
            foreach (TCubeDimension d in FDimensions)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    h.InitLevels();
            RebuildLevelsList();
        }

        private IEnumerable<TCubeHierarchy> SourceHierarchies()
        {
            foreach (TCubeDimension d in FDimensions)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    if (h.ChildrenList.Count == 0)
                        yield return h;
                    else
                        foreach (TCubeHierarchy c in h.ChildrenList)
                            yield return c;
        }

        /// <summary>
        /// Called once the tables are known: finds the fact table; measures and hierarchies that
        /// name no table take it. A measure or hierarchy calculated by rows gets a calculated
        /// column at the end of its table (unless the table has that column): the measure's
        /// column, filled by OnCalculateField, is named after its SourceField (or DisplayName); the
        /// hierarchy's after its DisplayName, computed from its DisplayField column when that
        /// exists (as a date part when BIMembersType is set).
        /// </summary>
        internal void DefineHierarchyMeasureTables()
        {
            fFactTable = fDataSet.Tables[fFactTableName];
            if (fFactTable == null)
                throw new OlapCubeException(string.Format(OLAPRes.rsecTableNotFound, fFactTableName));
            fFactTable.fUsedInCube = true;
            foreach (TCubeMeasure m in fMeasures)
            {
                if (string.IsNullOrEmpty(m.FDataTable)) m.FDataTable = fFactTableName;
                TDataTable table = fDataSet.Tables[m.FDataTable];
                if (m.CalculatedByRows && table != null)
                    AddCalculatedColumn(table, MeasureColumnName(m), typeof(double), null, TBIMembersType.bimBIMembersNone);
            }
            foreach (TCubeHierarchy h in SourceHierarchies())
            {
                if (string.IsNullOrEmpty(h.FDataTable)) h.FDataTable = fFactTableName;
                TDataTable table = fDataSet.Tables[h.FDataTable];
                if (h.CalculatedByRows && table != null)
                    AddCalculatedColumn(table, h.DisplayName, typeof(string),
                        h.FDisplayField != h.DisplayName && table.Columns[h.FDisplayField ?? ""] != null ? h.FDisplayField : null, h.BIMembersType);
                // A parent-child hierarchy: reading the table links each row to the row its ParentField names.
                if (!string.IsNullOrEmpty(h.FParentField) && table != null)
                    table.SetSelfRelation(FindColumn(table, h.FParentField));
            }
        }

        private static void AddCalculatedColumn(TDataTable Table, string Name, Type DataType, string SourceColumnName, TBIMembersType BIType)
        {
            if (Table.Columns[Name] != null) return;
            TDataColumn column = Table.Columns.Add(Name, DataType);
            column.fCalculated = true;
            column.fSourceColumnName = SourceColumnName;
            column.fBIType = BIType;
        }

        private static string MeasureColumnName(TCubeMeasure m)
        {
            return string.IsNullOrEmpty(m.SourceField) ? m.DisplayName : m.SourceField;
        }

        /// <summary>
        /// Every hierarchy table must be in the data set and reachable from the fact table through
        /// relations; measures must come from the fact table.
        /// </summary>
        internal void CheckHierarchyTables()
        {
            foreach (TCubeHierarchy h in SourceHierarchies())
            {
                TDataTable table = fDataSet.Tables[h.FDataTable];
                if (table == null)
                    throw new OlapCubeException(string.Format(OLAPRes.rsecHierarchyTableOutOfSchema, h.DisplayName, h.FDataTable));
                if (table != fFactTable && fFactTable.BuildMasterPath(table) == null)
                    throw new OlapCubeException(string.Format(OLAPRes.rsecNotRelatedToFactTable, h.FDataTable));
                table.fUsedInCube = true;
            }
            foreach (TCubeMeasure m in fMeasures)
                if (m.FDataTable != fFactTableName)
                    throw new OlapCubeException(string.Format(OLAPRes.rsecSeveralMeasureTables, m.DisplayName, m.FDataTable));
        }

        internal List<TDataRelation> GetPathFromFactTable(TCubeHierarchy Hierarchy)
        {
            return fFactTable.BuildMasterPath(Hierarchy.DataTable);
        }

        /// <summary>
        /// The non-null values of a measure in the internal fact table, sorted, with their record
        /// numbers.
        /// </summary>
        internal List<TSortedColumnDataItem> GetMeasureData(TCubeMeasure Measure)
        {
            List<TSortedColumnDataItem> result = new List<TSortedColumnDataItem>();
            for (int i = 0; i < fInternalFactTable.fRecords.Count; i++)
            {
                object value = fInternalFactTable.fRecords[i].fMeasures[Measure.fMeasureID];
                if (value != null) result.Add(new TSortedColumnDataItem(value, i, 0));
            }
            result.Sort();
            return result;
        }

        private TDataColumn FindColumn(TDataTable Table, string ColumnName)
        {
            TDataColumn result = Table.Columns[ColumnName];
            if (result == null)
                throw new OlapCubeException(string.Format(OLAPRes.rsecFieldNotFound, Table.TableName, ColumnName));
            return result;
        }

        /// <summary>
        /// Before the fact rows: makes the levels, finds their columns and paths, numbers the
        /// measures and starts an empty internal fact table.
        /// </summary>
        internal void DoBeforeReadFactTable(ref int Portion)
        {
            if (BeforeReadFactTable != null)
            {
                TBeforeReadFactTableArgs args = new TBeforeReadFactTableArgs();
                args.fDataSet = fDataSet;
                args.fActiveTable = fFactTable;
                BeforeReadFactTable(this, args);
                Portion = args.fEventFrequency;
            }
            InitLevels();
            int n = FLevelsList.Count;
            fLevelColumns = new TDataColumn[n];
            fLevelIDColumns = new TDataColumn[n];
            fLevelPaths = new List<TDataRelation>[n];
            fLevelDateColumns = new TDataColumn[n];
            for (int i = 0; i < n; i++)
            {
                TCubeLevel level = FLevelsList[i];
                TCubeHierarchy h = level.SourceHierarchy;
                TDataTable table = fDataSet.Tables[h.FDataTable];
                if (h.CalculatedByRows)
                    fLevelColumns[i] = fLevelIDColumns[i] = FindColumn(table, h.DisplayName);
                else
                {
                    fLevelColumns[i] = FindColumn(table, h.FDisplayField);
                    fLevelIDColumns[i] = string.IsNullOrEmpty(h.FIDField) ? fLevelColumns[i] : FindColumn(table, h.FIDField);
                }
                fLevelPaths[i] = table == fFactTable ? null : fFactTable.BuildMasterPath(table);
                if (level.BIMembersType != TBIMembersType.bimBIMembersNone)
                {
                    TDataColumn source = fLevelColumns[i].fSourceColumn;
                    fLevelDateColumns[i] = source != null && source.fTable == table ? source : null;
                }
                else if (level.FLevelType == THierarchyDataType.hdtTime)
                    fLevelDateColumns[i] = fLevelColumns[i];
            }
            fMeasureColumns = new TDataColumn[fMeasures.Count];
            for (int j = 0; j < fMeasures.Count; j++)
            {
                fMeasures[j].fMeasureID = j;
                fMeasureColumns[j] = FindColumn(fFactTable, MeasureColumnName(fMeasures[j]));
            }
            fInternalFactTable = new TInternalFactTable(this, n, fMeasures.Count);
        }

        /// <summary>
        /// Adds the internal record of a fact row: its member on every level (found or made from
        /// the row or its master row) and its measure values. A row with no master row for some
        /// level is kept but ignored. On a parent-child level (ParentField set) the member's parent
        /// is the member of its parent row, on the same level.
        /// </summary>
        internal void DoOnReadFactTable(TDataRow Row, bool Ignore)
        {
            TInternalFactTableItem item = fInternalFactTable.Add();
            item.fIgnore = Ignore || Row.fIgnore;
            TCubeMember parent = null;
            for (int i = 0; i < FLevelsList.Count; i++)
            {
                TCubeLevel level = FLevelsList[i];
                if (i == 0 || FLevelsList[i - 1].FHierarchy != level.FHierarchy) parent = null;
                TDataRow source = fLevelPaths[i] == null ? Row : Row.GetMasterRow(fLevelPaths[i]);
                object key = source == null ? null : source[fLevelIDColumns[i]];
                if (key == null)
                {
                    item.fIgnore = true;
                    parent = null;
                    continue;
                }
                object name = source[fLevelColumns[i]];
                object date = fLevelDateColumns[i] == null ? null : source[fLevelDateColumns[i]];
                if (date != null) item.SetDate(i, Convert.ToDateTime(date));
                if (!string.IsNullOrEmpty(level.FSourceHierarchy.FParentField)) parent = ParentChildMember(i, source.GetSelfRelationRow());
                parent = level.FindOrAddMember(Convert.ToString(key, CultureInfo.InvariantCulture), Convert.ToString(name), parent);
                // A date-part member keeps the first date it was made from (the demos sort by it).
                if (date != null && parent.BIDate == default(DateTime)) parent.BIDate = Convert.ToDateTime(date);
                item.fMembers[i] = parent;
            }
            for (int j = 0; j < fMeasureColumns.Length; j++)
                item.fMeasures[j] = Row[fMeasureColumns[j]];
        }

        /// <summary>The member of a row of a parent-child level's table, made after its ancestors.</summary>
        private TCubeMember ParentChildMember(int i, TDataRow Row)
        {
            if (Row == null) return null;
            TCubeMember parent = ParentChildMember(i, Row.GetSelfRelationRow());
            return FLevelsList[i].FindOrAddMember(Convert.ToString(Row[fLevelIDColumns[i]], CultureInfo.InvariantCulture), Convert.ToString(Row[fLevelColumns[i]]), parent);
        }

        internal void DoAfterReadFactTable()
        {
            fLevelColumns = null;
            fLevelIDColumns = null;
            fLevelPaths = null;
            fLevelDateColumns = null;
            fMeasureColumns = null;
        }

        internal void OnBeforeReadDatabase()
        {
            if (BeforeReadDatabase != null) BeforeReadDatabase(this, EventArgs.Empty);
        }

        internal T OnFilterDataSource<T>(T Source)
        {
            if (FilterDataSource == null) return Source;
            FilterDataSourceEventArgs args = new FilterDataSourceEventArgs();
            args.DataSource = Source;
            FilterDataSource(this, args);
            return (T)args.DataSource;
        }

        internal bool OnCalculateFieldAssigned() { return OnCalculateField != null; }
        internal bool OnDefineIndexAssigned() { return OnDefineIndex != null; }
        internal bool OnReadFactTableAssigned() { return OnReadFactTable != null; }
        internal bool OnAggregateAssigned() { return OnAggregate != null; }
        internal bool AfterReadDatabaseAssigned() { return AfterReadDatabase != null; }
        internal bool AfterReadFactTableAssigned() { return AfterReadFactTable != null; }

        internal void FireOnCalculateField(TCalculateFieldArgs Args) { if (OnCalculateField != null) OnCalculateField(this, Args); }
        internal void FireOnDefineIndex(TDefineIndexArgs Args) { if (OnDefineIndex != null) OnDefineIndex(this, Args); }
        internal void FireOnReadFactTable(TOnReadFactTableArgs Args) { if (OnReadFactTable != null) OnReadFactTable(this, Args); }
        internal void FireOnAggregate(TAggregateArgs Args) { if (OnAggregate != null) OnAggregate(this, Args); }
        internal void FireAfterReadDatabase(TAfterReadDatabaseArgs Args) { if (AfterReadDatabase != null) AfterReadDatabase(this, Args); }
        internal void FireAfterReadFactTable(TAfterReadFactTableArgs Args) { if (AfterReadFactTable != null) AfterReadFactTable(this, Args); }

        /// <summary>
        /// Writes the structure with its members (OLAPCubeDataVar), then the tables and the
        /// internal fact table (OLAPCubeDataPerm). Only an active cube can be saved.
        /// </summary>
        public override void SaveToStream(Stream Stream)
        {
            if (!FActive)
                throw new OlapCubeException(OLAPRes.rsecCantSaveInactiveCube);
            BinaryWriter writer = new BinaryWriter(Stream);
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCube);
            ((IStreamedObject)new OLAPCubeDataVar(this)).WriteStream(writer, null);
            ((IStreamedObject)new OLAPCubeDataPerm(this)).WriteStream(writer, null);
            TStreamUtils.WriteTag(writer, Tags.tgOLAPCube_EOT);
            writer.Flush();
        }

        /// <summary>Replaces the cube's structure and data with what SaveToStream wrote.</summary>
        public override void LoadFromStream(Stream Stream)
        {
            BinaryReader reader = new BinaryReader(Stream);
            TStreamUtils.CheckTag(reader, Tags.tgOLAPCube);
            fDataSet.Clear(false);
            ((IStreamedObject)new OLAPCubeDataVar(this)).ReadStream(reader, null);
            for (int i = 0; i < FLevelsList.Count; i++)
                FLevelsList[i].fID = i;
            for (int j = 0; j < fMeasures.Count; j++)
                fMeasures[j].fMeasureID = j;
            fInternalFactTable = new TInternalFactTable(this);
            ((IStreamedObject)new OLAPCubeDataPerm(this)).ReadStream(reader, null);
            TStreamUtils.CheckTag(reader, Tags.tgOLAPCube_EOT);
            fFactTableName = fFactTable.TableName;
        }
    }
}
