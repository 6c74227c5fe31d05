/*
 * Turns schema rowsets into cube metadata, reading them in an order where each step needs the one
 * before: measures, then KPIs, then dimensions, then hierarchies of the kept dimensions, then
 * levels building source hierarchies, then user properties on those sources, and last members per
 * hierarchy. The caller passes a function that fetches a rowset by name and optional hierarchy.
 * The results stay in the four public collections; Actions works alone on an actions rowset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>
    /// Makes the cube metadata from the OLE DB for OLAP schema rowsets: measures and KPIs,
    /// dimensions, hierarchies, levels (each with a source hierarchy carrying the level's caption,
    /// server unique name and member properties) and members with their server unique names. The
    /// measures dimension and the "All" levels are left out: the grid makes its own totals.
    /// </summary>
    internal class TMDSchemaReader
    {
        /// <summary>
        /// fMeasureID is the position in this list, so KPIs, added after the plain measures,
        /// continue the numbering.
        /// </summary>
        internal readonly List<TCubeMeasure> Measures = new List<TCubeMeasure>();
        internal readonly List<TCubeDimension> Dimensions = new List<TCubeDimension>();
        /// <summary>
        /// MemberNames and MembersByName map the same members both ways; MembersByName is also how
        /// Read finds a member's parent.
        /// </summary>
        internal readonly Dictionary<TCubeMember, string> MemberNames = new Dictionary<TCubeMember, string>();
        internal readonly Dictionary<string, TCubeMember> MembersByName = new Dictionary<string, TCubeMember>();

        /// <summary>schema(rowset name, hierarchy unique name or null) gives the rowset of the cube.</summary>
        internal void Read(Func<string, string, DataTable> schema)
        {
            foreach (DataRow r in schema("MDSCHEMA_MEASURES", null).Rows)
            {
                TCubeMeasure m = new TCubeMeasure();
                m.DisplayName = Str(r, "MEASURE_CAPTION");
                m.UniqueName = Str(r, "MEASURE_UNIQUE_NAME");
                m.Description = Str(r, "DESCRIPTION");
                m.DisplayFolder = Str(r, "MEASURE_DISPLAY_FOLDER");
                m.DefaultFormat = Str(r, "DEFAULT_FORMAT_STRING");
                m.AggregateFunction = Aggregator(Int(r, "MEASURE_AGGREGATOR"));
                // A missing column reads as "" and so counts as visible; only the text "False"
                // hides a measure.
                m.Visible = Str(r, "MEASURE_IS_VISIBLE") != "False";
                m.fMeasureID = Measures.Count;
                Measures.Add(m);
            }
            foreach (DataRow r in schema("MDSCHEMA_KPIS", null).Rows)
            {
                TCubeMeasure m = new TCubeMeasure();
                m.DisplayName = Str(r, "KPI_CAPTION");
                m.UniqueName = TMDXBuilder.KPI("KPIValue", Str(r, "KPI_NAME"));
                m.Description = Str(r, "KPI_DESCRIPTION");
                m.DisplayFolder = Str(r, "KPI_DISPLAY_FOLDER");
                m.IsKPI = true;
                // IndexOf gives -1 when the graphic is missing or not in the list.
                m.KPIStatusImageIndex = Array.IndexOf(StatusGraphics, Str(r, "KPI_STATUS_GRAPHIC").ToLowerInvariant());
                m.KPITrendImageIndex = Array.IndexOf(TrendGraphics, Str(r, "KPI_TREND_GRAPHIC").ToLowerInvariant());
                m.fMeasureID = Measures.Count;
                Measures.Add(m);
            }
            foreach (DataRow r in schema("MDSCHEMA_DIMENSIONS", null).Rows)
            {
                if (Int(r, "DIMENSION_TYPE") == 2) continue; // MD_DIMTYPE_MEASURE
                TCubeDimension d = new TCubeDimension();
                d.DisplayName = Str(r, "DIMENSION_CAPTION");
                d.UniqueName = Str(r, "DIMENSION_UNIQUE_NAME");
                d.Description = Str(r, "DESCRIPTION");
                // Any other type keeps the dimension's default type.
                if (Int(r, "DIMENSION_TYPE") == 1) d.fDimensionType = TDimensionType.dtTime;
                Dimensions.Add(d);
            }
            Dictionary<string, TCubeHierarchy> hierarchies = new Dictionary<string, TCubeHierarchy>();
            foreach (DataRow r in schema("MDSCHEMA_HIERARCHIES", null).Rows)
            {
                // Hierarchies of the skipped measures dimension, or of any unknown dimension, find
                // no match and are dropped.
                TCubeDimension d = Dimensions.Find(x => x.UniqueName == Str(r, "DIMENSION_UNIQUE_NAME"));
                if (d == null) continue;
                TCubeHierarchy h = new TCubeHierarchy();
                h.Init(d);
                h.DisplayName = Str(r, "HIERARCHY_CAPTION");
                h.UniqueName = Str(r, "HIERARCHY_UNIQUE_NAME");
                h.Description = Str(r, "DESCRIPTION");
                h.DisplayFolder = Str(r, "HIERARCHY_DISPLAY_FOLDER");
                h.Origin = Int(r, "STRUCTURE") == 2 ? THierarchyOrigin.hoParentChild : THierarchyOrigin.hoHierarchy; // MD_STRUCTURE_UNBALANCED
                d.Hierarchies.Add(h);
                hierarchies[h.UniqueName] = h;
            }
            // A parent-child hierarchy has one level holding the members of all its server levels.
            Dictionary<string, TCubeHierarchy> sources = new Dictionary<string, TCubeHierarchy>();
            // Sorting by LEVEL_NUMBER makes a parent-child hierarchy's first non-All level create
            // its single source and keeps FMDXLevelNames in level order.
            foreach (DataRow r in schema("MDSCHEMA_LEVELS", null).Rows.Cast<DataRow>().OrderBy(x => Int(x, "LEVEL_NUMBER")))
            {
                TCubeHierarchy h;
                if (Int(r, "LEVEL_TYPE") == 1) continue; // MDLEVEL_TYPE_ALL
                if (!hierarchies.TryGetValue(Str(r, "HIERARCHY_UNIQUE_NAME"), out h)) continue;
                bool pc = h.Origin == THierarchyOrigin.hoParentChild;
                // Every non-All server level of a parent-child hierarchy is recorded; its position
                // becomes the members' FMDXLevelIndex.
                if (pc) h.FMDXLevelNames.Add(Str(r, "LEVEL_UNIQUE_NAME"));
                // Later levels of a parent-child hierarchy map onto the first source, so their
                // members all land in one level.
                if (pc && h.ChildrenList.Count > 0) { sources[Str(r, "LEVEL_UNIQUE_NAME")] = h.ChildrenList[0]; continue; }
                TCubeHierarchy source = new TCubeHierarchy();
                source.Init(h.Dimension);
                // One source stands for all of a parent-child hierarchy's levels, so it takes the
                // hierarchy's caption instead of one level's.
                source.DisplayName = pc ? h.DisplayName : Str(r, "LEVEL_CAPTION");
                source.UniqueName = Str(r, "LEVEL_UNIQUE_NAME");
                h.ChildrenList.Add(source);
                sources[source.UniqueName] = source;
            }
            foreach (DataRow r in schema("MDSCHEMA_PROPERTIES", null).Rows)
            {
                TCubeHierarchy s;
                // Properties of levels with no source, such as skipped All levels, are dropped.
                if (Int(r, "PROPERTY_ORIGIN") != 1 || !sources.TryGetValue(Str(r, "LEVEL_UNIQUE_NAME"), out s)) continue; // MD_PROPORIG_USER_DEFINED
                // Captions repeat across rows; only the first property with a caption is kept per
                // source.
                if (s.InfoAttributes.Find(Str(r, "PROPERTY_CAPTION")) != null) continue;
                s.InfoAttributes.Add(new TInfoAttribute { DisplayName = Str(r, "PROPERTY_CAPTION"), UniqueName = Str(r, "PROPERTY_NAME"),
                    Description = Str(r, "DESCRIPTION"), LinkerHierarchy = s });
            }
            foreach (TCubeHierarchy h in hierarchies.Values)
            {
                h.InitLevels();
                // A hierarchy left with no levels, e.g. one whose only level is All, gets no
                // members.
                if (h.Levels.Count == 0) continue;
                // Levels then carry the server's level unique name, the name the engine builds MDX
                // sets from.
                foreach (TCubeLevel l in h.Levels) l.FUniqueName = l.SourceHierarchy.UniqueName;
                // Members sorted by LEVEL_NUMBER so a parent is in MembersByName before its
                // children look it up.
                foreach (DataRow r in schema("MDSCHEMA_MEMBERS", h.UniqueName).Rows.Cast<DataRow>().OrderBy(x => Int(x, "LEVEL_NUMBER")))
                {
                    TCubeHierarchy s;
                    TCubeLevel l;
                    // Members of levels without a source, such as the All member, are skipped.
                    if (!sources.TryGetValue(Str(r, "LEVEL_UNIQUE_NAME"), out s) || (l = h.Levels.Find(x => x.SourceHierarchy == s)) == null) continue;
                    TCubeMember parent;
                    // Parent stays null for top members and for parents that were skipped, such as
                    // the All member.
                    MembersByName.TryGetValue(Str(r, "PARENT_UNIQUE_NAME"), out parent);
                    string name = Str(r, "MEMBER_UNIQUE_NAME");
                    TCubeMember m = l.FindOrAddMember(name, Str(r, "MEMBER_CAPTION"), parent);
                    m.FUniqueName = name;
                    // Gives -1 outside parent-child hierarchies, whose FMDXLevelNames stays empty.
                    m.FMDXLevelIndex = h.FMDXLevelNames.IndexOf(Str(r, "LEVEL_UNIQUE_NAME"));
                    MemberNames[m] = name;
                    // A repeated unique name overwrites the earlier entry in both maps.
                    MembersByName[name] = m;
                }
            }
        }

        /// <summary>The URL and drillthrough actions of an MDSCHEMA_ACTIONS rowset (other kinds are left out).</summary>
        internal static List<TCubeAction> Actions(DataTable rowset)
        {
            List<TCubeAction> r = new List<TCubeAction>();
            foreach (DataRow row in rowset.Rows)
            {
                int type = Int(row, "ACTION_TYPE");
                // Rows with none of the three type bits are other action kinds and are skipped.
                if ((type & 0x111) == 0) continue; // MDACTION_TYPE_URL, _ROWSET, _DRILLTHROUGH
                // The URL bit is tested first, then 0x100; a type with only 0x10 set becomes
                // DrillthroughModel.
                r.Add(new TCubeAction((type & 1) != 0 ? TCubeActionType.Url : (type & 0x100) != 0 ? TCubeActionType.DrillthroughMDX : TCubeActionType.DrillthroughModel,
                    Str(row, "ACTION_NAME"), Str(row, "ACTION_CAPTION"), Str(row, "DESCRIPTION"), Str(row, "CONTENT"), Str(row, "APPLICATION")));
            }
            return r;
        }

        /// <summary>KPI_STATUS_GRAPHIC and KPI_TREND_GRAPHIC names in the order of the grid's KPI images.</summary>
        private static readonly string[] StatusGraphics = { "traffic light", "road signs", "gauge", "reversed gauge", "thermometer", "cylinder", "faces", "variance arrow" };
        /// <summary>
        /// Position in this list is KPITrendImageIndex; names are compared after lowercasing the
        /// rowset text.
        /// </summary>
        private static readonly string[] TrendGraphics = { "standard arrow", "status arrow - ascending", "status arrow - descending", "faces" };

        private static string Str(DataRow r, string column)
        {
            // A column missing from the rowset or a DBNull cell reads as "", so callers need no
            // null checks.
            if (!r.Table.Columns.Contains(column) || r[column] is DBNull) return "";
            return Convert.ToString(r[column]);
        }

        private static int Int(DataRow r, string column)
        {
            // A missing or DBNull column reads as 0, which matches none of the type codes tested
            // in Read.
            if (!r.Table.Columns.Contains(column) || r[column] is DBNull) return 0;
            return Convert.ToInt32(r[column]);
        }

        /// <summary>MDMEASURE_AGGR_* to the grid's function; the server aggregates either way.</summary>
        private static TFunction Aggregator(int aggr)
        {
            // Any value not listed, including 0 from a missing column, maps to Sum.
            switch (aggr)
            {
                case 2: return TFunction.Count;
                case 3: return TFunction.Min;
                case 4: return TFunction.Max;
                case 5: return TFunction.Avg;
                case 6: return TFunction.Var;
                case 7: return TFunction.StdDev;
                case 8: return TFunction.DistinctCount;
                default: return TFunction.Sum;
            }
        }
    }
}
