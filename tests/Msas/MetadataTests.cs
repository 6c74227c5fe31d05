using System.Data;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.MSAS;
using Xunit;

namespace Tests.Msas
{
    public class MetadataTests
    {
        private static DataTable Rowset(string columns, params object[][] rows)
        {
            DataTable t = new DataTable();
            foreach (string c in columns.Split(',')) t.Columns.Add(c);
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        private static DataTable Schema(string name, string hierarchy)
        {
            switch (name)
            {
                case "MDSCHEMA_MEASURES": return Rowset("MEASURE_CAPTION,MEASURE_UNIQUE_NAME,MEASURE_AGGREGATOR",
                    new object[] { "Unit Sales", "[Measures].[Unit Sales]", 1 }, new object[] { "Customers", "[Measures].[Customers]", 8 });
                case "MDSCHEMA_DIMENSIONS": return Rowset("DIMENSION_CAPTION,DIMENSION_UNIQUE_NAME,DIMENSION_TYPE",
                    new object[] { "Measures", "[Measures]", 2 }, new object[] { "Time", "[Time]", 1 });
                case "MDSCHEMA_HIERARCHIES": return Rowset("DIMENSION_UNIQUE_NAME,HIERARCHY_CAPTION,HIERARCHY_UNIQUE_NAME",
                    new object[] { "[Time]", "Time", "[Time]" });
                case "MDSCHEMA_LEVELS": return Rowset("HIERARCHY_UNIQUE_NAME,LEVEL_CAPTION,LEVEL_UNIQUE_NAME,LEVEL_NUMBER,LEVEL_TYPE",
                    new object[] { "[Time]", "Quarter", "[Time].[Quarter]", 2, 0 }, new object[] { "[Time]", "(All)", "[Time].[(All)]", 0, 1 },
                    new object[] { "[Time]", "Year", "[Time].[Year]", 1, 20 });
                default: return Rowset("LEVEL_UNIQUE_NAME,LEVEL_NUMBER,MEMBER_NAME,MEMBER_CAPTION,MEMBER_UNIQUE_NAME,PARENT_UNIQUE_NAME",
                    new object[] { "[Time].[Quarter]", 2, "Q1", "Q1", "[Time].[1997].[Q1]", "[Time].[1997]" },
                    new object[] { "[Time].[(All)]", 0, "All", "All", "[Time].[All]", null },
                    new object[] { "[Time].[Year]", 1, "1997", "1997", "[Time].[1997]", "[Time].[All]" });
            }
        }

        [Fact]
        public void RowsetsBecomeDimensionsLevelsMembersAndMeasures()
        {
            TMDSchemaReader r = new TMDSchemaReader();
            r.Read(Schema);
            Assert.Single(r.Dimensions);
            Assert.True(r.Dimensions[0].IsTimeDimension);
            TCubeHierarchy h = r.Dimensions[0].Hierarchies[0];
            Assert.Equal(new[] { "Year", "Quarter" }, h.Levels.ConvertAll(l => l.DisplayName));
            TCubeMember q1 = h.Levels[1].Members[0];
            Assert.Same(h.Levels[0].Members[0], q1.Parent);
            Assert.Null(q1.Parent.Parent);
            Assert.Equal("[Time].[1997].[Q1]", r.MemberNames[q1]);
            Assert.Equal(SydeMex.CyriTia.WPF.Common.TFunction.DistinctCount, r.Measures[1].AggregateFunction);
        }
    }
}
