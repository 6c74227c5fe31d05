using System.Collections.Generic;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Desktop;

namespace SydeMex.WinForms.Desktop.Controls
{
    /// <summary>
    /// Builds a first structure for an empty cube from its data source.
    /// </summary>
    internal static class OLAPCubeWizard
    {
        /// <summary>
        /// Runs the wizard steps without the preview page: the fact table is the cube's FactTableName
        /// (else the table that is the child in most relations); its numeric columns that are no keys
        /// become Sum measures, its other columns hierarchies of a dimension named after it, and each
        /// table it references a dimension with a hierarchy for each of its non-key columns.
        /// Returns false when there is no source or nothing could be built.
        /// </summary>
        public static bool EditCubeHidePreview(TOLAPCube ACube)
        {
            GenericDataSet ds = ACube.fDataSource;
            if (ds == null || ds.Tables.Count == 0)
                return false;
            GenericDataTable fact = string.IsNullOrEmpty(ACube.FactTableName) ? null : ds.Tables[ACube.FactTableName];
            if (fact == null)
            {
                int best = -1;
                foreach (GenericDataTable t in ds.Tables)
                {
                    int n = ds.Relations.FindAll(r => r.ChildTable == t).Count;
                    if (n > best) { best = n; fact = t; }
                }
            }
            var keys = new List<GenericDataColumn>();
            foreach (GenericDataRelation r in ds.Relations)
                if (r.ChildTable == fact) keys.AddRange(r.ChildColumns);

            TCubeDimension factDim = null;
            foreach (GenericDataColumn c in fact.Columns)
            {
                if (keys.Contains(c)) continue;
                if (Info.IsNumeric(c.DataType))
                {
                    var m = new TCubeMeasure();
                    m.Init(ACube);
                    m.FDataTable = fact.TableName;
                    m.FDisplayName = c.ColumnName;
                    m.SourceField = c.ColumnName;
                    ACube.Measures.Add(m);
                }
                else
                {
                    if (factDim == null) factDim = ACube.AddDimension(fact.TableName);
                    AddHierarchy(factDim, fact.TableName, c);
                }
            }
            foreach (GenericDataRelation r in ds.Relations)
            {
                if (r.ChildTable != fact) continue;
                var parentKeys = new List<GenericDataColumn>(r.ParentColumns);
                TCubeDimension dim = ACube.AddDimension(r.ParentTable.TableName);
                foreach (GenericDataColumn c in r.ParentTable.Columns)
                    if (!parentKeys.Contains(c))
                        AddHierarchy(dim, r.ParentTable.TableName, c);
                if (dim.Hierarchies.Count == 0)
                    ACube.Dimensions.Remove(dim);
            }
            ACube.FactTableName = fact.TableName;
            ACube.MapChanged();
            return ACube.Measures.Count + ACube.Dimensions.Count > 0;
        }

        static void AddHierarchy(TCubeDimension ADim, string ATable, GenericDataColumn AColumn)
        {
            var h = new TCubeHierarchy();
            h.Init(ADim);
            h.Origin = THierarchyOrigin.hoAttr_param;
            h.FDataTable = ATable;
            h.FDisplayName = AColumn.Caption ?? AColumn.ColumnName;
            h.FDisplayField = AColumn.ColumnName;
            // A member per distinct value, as TCubeManager makes its hierarchies.
            h.FIDField = AColumn.ColumnName;
            h.TypeOfMembers = Info.IsString(AColumn.DataType) ? THierarchyDataType.dtString
                : Info.IsNumeric(AColumn.DataType) ? THierarchyDataType.dtNumeric
                : Info.IsDateTime(AColumn.DataType) ? THierarchyDataType.dtTime : THierarchyDataType.dtUnknown;
            ADim.Hierarchies.Add(h);
        }
    }
}
