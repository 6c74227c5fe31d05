/*
 * TMDSchemaReader.Read takes a callback that returns one schema rowset per request and builds
 * dimensions, hierarchies, levels, members, measures and info attributes from those rowsets.
 * Schema serves fixed DataTables for these requests. Actions are read separately by the static
 * Actions method from a rowset passed in directly. The tests check which rows are kept, how they
 * are ordered and how members are linked to their parents.
 */
using System.Data;
using System.Linq;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.MSAS;
using Xunit;

namespace Tests.Msas
{
    public class MetadataTests
    {
        /// <summary>
        /// Builds a DataTable whose columns are named by the comma list. Each row array has to
        /// match the column count and order.
        /// </summary>
        private static DataTable Rowset(string columns, params object[][] rows)
        {
            DataTable t = new DataTable();
            foreach (string c in columns.Split(',')) t.Columns.Add(c);
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        /// <summary>
        /// Answers the reader's requests by rowset name. Any other name gets member rows, and
        /// hierarchy chooses between the Staff rows and the Time rows.
        /// </summary>
        private static DataTable Schema(string name, string hierarchy)
        {
            switch (name)
            {
                case "MDSCHEMA_MEASURES": return Rowset("MEASURE_CAPTION,MEASURE_UNIQUE_NAME,MEASURE_AGGREGATOR",
                    new object[] { "Unit Sales", "[Measures].[Unit Sales]", 1 }, new object[] { "Customers", "[Measures].[Customers]", 8 });
                case "MDSCHEMA_KPIS": return Rowset("KPI_NAME,KPI_CAPTION,KPI_STATUS_GRAPHIC,KPI_TREND_GRAPHIC",
                    new object[] { "Growth", "Growth", "Gauge", "Status Arrow - Ascending" });
                case "MDSCHEMA_DIMENSIONS": return Rowset("DIMENSION_CAPTION,DIMENSION_UNIQUE_NAME,DIMENSION_TYPE",
                    new object[] { "Measures", "[Measures]", 2 }, new object[] { "Time", "[Time]", 1 }, new object[] { "Staff", "[Staff]", 3 },
                    new object[] { "Store", "[Store]", 3 });
                case "MDSCHEMA_HIERARCHIES": return Rowset("DIMENSION_UNIQUE_NAME,HIERARCHY_CAPTION,HIERARCHY_UNIQUE_NAME,STRUCTURE",
                    new object[] { "[Time]", "Time", "[Time]", 0 }, new object[] { "[Staff]", "Staff", "[Staff]", 2 },
                    new object[] { "[Store]", "Store", "[Store]", 0 });
                // The rows are not in LEVEL_NUMBER order and Time has an (All) level, so the tests
                // show that levels are sorted by number and that (All) is left out.
                case "MDSCHEMA_LEVELS": return Rowset("HIERARCHY_UNIQUE_NAME,LEVEL_CAPTION,LEVEL_UNIQUE_NAME,LEVEL_NUMBER,LEVEL_TYPE",
                    new object[] { "[Time]", "Quarter", "[Time].[Quarter]", 2, 0 }, new object[] { "[Time]", "(All)", "[Time].[(All)]", 0, 1 },
                    new object[] { "[Time]", "Year", "[Time].[Year]", 1, 20 }, new object[] { "[Staff]", "Level 01", "[Staff].[Level 01]", 0, 0 },
                    new object[] { "[Staff]", "Level 02", "[Staff].[Level 02]", 1, 0 }, new object[] { "[Store]", "Country", "[Store].[Country]", 1, 0x2003 });
                case "MDSCHEMA_PROPERTIES": return Rowset("LEVEL_UNIQUE_NAME,PROPERTY_NAME,PROPERTY_CAPTION,PROPERTY_ORIGIN",
                    new object[] { "[Time].[Year]", "Leap", "Leap year", 1 }, new object[] { "[Time].[Year]", "KEY", "Key", 2 });
                // Staff members link to their parents by PARENT_UNIQUE_NAME across two server
                // levels and, unlike the Time rows, have no MEMBER_NAME column.
                default: return hierarchy == "[Staff]" ? Rowset("LEVEL_UNIQUE_NAME,LEVEL_NUMBER,MEMBER_CAPTION,MEMBER_UNIQUE_NAME,PARENT_UNIQUE_NAME",
                    new object[] { "[Staff].[Level 02]", 1, "Ann", "[Staff].&[2]", "[Staff].&[1]" }, new object[] { "[Staff].[Level 01]", 0, "Bob", "[Staff].&[1]", null })
                    : Rowset("LEVEL_UNIQUE_NAME,LEVEL_NUMBER,MEMBER_NAME,MEMBER_CAPTION,MEMBER_UNIQUE_NAME,PARENT_UNIQUE_NAME",
                    new object[] { "[Time].[Quarter]", 2, "Q1", "Q1", "[Time].[1997].[Q1]", "[Time].[1997]" },
                    new object[] { "[Time].[Quarter]", 2, "Q1", "Q1 fiscal", "[Time].[1997].&[5]", "[Time].[1997]" },
                    new object[] { "[Time].[(All)]", 0, "All", "All", "[Time].[All]", null },
                    new object[] { "[Time].[Year]", 1, "1997", "1997", "[Time].[1997]", "[Time].[All]" });
            }
        }

        private static TMDSchemaReader Read()
        {
            TMDSchemaReader r = new TMDSchemaReader();
            r.Read(Schema);
            return r;
        }

        [Fact]
        public void RowsetsBecomeDimensionsLevelsMembersAndMeasures()
        {
            TMDSchemaReader r = Read();
            // The Measures row is not expected among the Dimensions: Time is index 0, Staff 1 and
            // Store 2.
            Assert.True(r.Dimensions[0].IsTimeDimension);
            TCubeHierarchy h = r.Dimensions[0].Hierarchies[0];
            // The Quarter row comes first in the rowset, yet Year is expected first and (All) is
            // absent.
            Assert.Equal(new[] { "Year", "Quarter" }, h.Levels.ConvertAll(l => l.DisplayName));
            TCubeMember q1 = h.Levels[1].Members[0];
            Assert.Same(h.Levels[0].Members[0], q1.Parent);
            // The All member, parent of 1997, is not kept, so Year members have no parent.
            Assert.Null(q1.Parent.Parent);
            Assert.Equal("[Time].[1997].[Q1]", q1.UniqueName);
            Assert.Equal("[Time].[Quarter]", h.Levels[1].UniqueName);
            // The second measure row, with aggregator 8, is expected to map to DistinctCount.
            Assert.Equal(SydeMex.CyriTia.WPF.Common.TFunction.DistinctCount, r.Measures[1].AggregateFunction);
            Assert.Equal("Country", r.Dimensions[2].Hierarchies[0].Levels.Single().DisplayName);
        }

        [Fact]
        public void MembersOfOneNameUnderOneParentStayApart()
        {
            TCubeLevel quarter = Read().Dimensions[0].Hierarchies[0].Levels[1];
            // Members that match by name and parent are still kept as two, in rowset order, each
            // with its own caption.
            Assert.Equal(new[] { "Q1", "Q1 fiscal" }, quarter.Members.ConvertAll(m => m.DisplayName));
        }

        [Fact]
        public void KpisBecomeMeasuresWithTheirImages()
        {
            TCubeMeasure kpi = Read().Measures.Single(m => m.IsKPI);
            // A KPI measure's unique name is a KPIValue call on the KPI name. The indexes 2 and 1
            // are what the status and trend graphic names in the rowset are expected to give.
            Assert.Equal("KPIValue(\"Growth\")", kpi.UniqueName);
            Assert.Equal(2, kpi.KPIStatusImageIndex);
            Assert.Equal(1, kpi.KPITrendImageIndex);
        }

        [Fact]
        public void UserDefinedMemberPropertiesBecomeInfoAttributesOfTheirLevel()
        {
            // Only the Leap row is kept, and the KEY row with a different PROPERTY_ORIGIN is
            // dropped. The attribute lands on Year, which is Levels[0] once (All) is removed.
            TInfoAttribute a = Read().Dimensions[0].Hierarchies[0].Levels[0].InfoAttributes.Single();
            Assert.Equal("Leap year", a.DisplayName);
            Assert.Equal("Leap", a.UniqueName);
        }

        [Fact]
        public void ParentChildLevelsBecomeOneLevelWithTheServerLevelNames()
        {
            TCubeHierarchy h = Read().Dimensions[1].Hierarchies[0];
            TCubeMember ann = h.Levels.Single().Members.Single(m => m.DisplayName == "Ann");
            // Both server levels collapse into one level. FMDXLevelNames keeps their names in
            // level-number order, and each member's FMDXLevelIndex points into that list, so Ann,
            // read from Level 02, gets index 1.
            Assert.Equal(new[] { "[Staff].[Level 01]", "[Staff].[Level 02]" }, h.FMDXLevelNames);
            Assert.Equal("Bob", ann.Parent.DisplayName);
            Assert.Equal("[Staff].[Level 02]", h.FMDXLevelNames[ann.FMDXLevelIndex]);
        }

        [Fact]
        public void UrlAndDrillthroughActionsAreKeptWithTheirStatements()
        {
            // Of the three action rows, only types 1 and 0x100 are expected to be kept, and the
            // row of type 0x20 is dropped.
            var actions = TMDSchemaReader.Actions(Rowset("ACTION_NAME,ACTION_TYPE,ACTION_CAPTION,CONTENT",
                new object[] { "Web", 1, "Site", "http://localhost/" }, new object[] { "Detail", 0x100, "Details", "DRILLTHROUGH SELECT FROM [Sales]" },
                new object[] { "Run", 0x20, "Run", "cmd" }));
            Assert.Equal(2, actions.Count);
            Assert.Equal(TCubeActionType.Url, actions[0].ActionType);
            Assert.Equal(TCubeActionType.DrillthroughMDX, actions[1].ActionType);
            Assert.Equal("DRILLTHROUGH SELECT FROM [Sales]", actions[1].Expression);
        }
    }
}
