/*
 * TMDXBuilder is a set of static methods that turn names and values into MDX text. Each test calls
 * one of them and compares the whole statement string, so any change to spacing, braces or keyword
 * order breaks these tests. The output of LevelSet feeds LineQuery, and the output of KPI feeds
 * KPIPart.
 */
using System.Collections.Generic;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.MSAS;
using Xunit;

namespace Tests.Msas
{
    public class MdxBuilderTests
    {
        [Fact]
        public void LineQueryCrossJoinsLevelSetsInsideFilterSubcubes()
        {
            // With null members, LevelSet asks for every member of the level through ".Members". A
            // member list is written as a set in braces, and LineQuery wraps that set in a second
            // pair.
            string product = TMDXBuilder.LevelSet("[Product].[Product Family]", null);
            string time = TMDXBuilder.LevelSet("[Time].[Quarter]", new[] { "[Time].[1997].[Q1]", "[Time].[1997].[Q2]" });
            // Each filter collection becomes a subcube SELECT. The first collection in the list
            // ends up innermost, around the cube, and later ones wrap it.
            string mdx = TMDXBuilder.LineQuery("Warehouse and Sales", "[Measures].[Unit Sales]", new[] { product, time },
                new List<ICollection<string>> { new[] { "[Store].[USA]", "[Store].[Mexico]" }, new[] { "[Gender].[F]" } });
            // The rows are the level sets cross-joined with " * " under NON EMPTY, and the measure
            // is the only column.
            Assert.Equal("SELECT {[Measures].[Unit Sales]} ON COLUMNS, NON EMPTY {[Product].[Product Family].Members} * " +
                "{{[Time].[1997].[Q1], [Time].[1997].[Q2]}} ON ROWS FROM (SELECT {[Gender].[F]} ON COLUMNS FROM " +
                "(SELECT {[Store].[USA], [Store].[Mexico]} ON COLUMNS FROM [Warehouse and Sales]))", mdx);
        }

        [Fact]
        public void LineQueryWithoutLevelsAsksForTheTotalOnly()
        {
            // With no level sets there is neither a ROWS axis nor NON EMPTY.
            Assert.Equal("SELECT {[Measures].[Profit]} ON COLUMNS FROM [Sales]",
                TMDXBuilder.LineQuery("Sales", "[Measures].[Profit]", new string[0], new List<ICollection<string>>()));
        }

        [Fact]
        public void ExpressionQueryDefinesTheMemberAndQuotesTheExpression()
        {
            // The expression goes inside single quotes, so its own 'x' is written with each quote
            // doubled.
            string mdx = TMDXBuilder.ExpressionQuery("Sales", new Dictionary<string, ICollection<string>>(), "[Time].[__Expression]", "[Time].[1997] - [Time].[1998] + 'x'",
                "[Measures].[Unit Sales]", new[] { "[Store].[USA]", "[Time].[__Expression]" }, null);
            Assert.Equal("WITH MEMBER [Time].[__Expression] AS '[Time].[1997] - [Time].[1998] + ''x''' " +
                "SELECT {[Measures].[Unit Sales]} ON COLUMNS FROM [Sales] WHERE ([Store].[USA], [Time].[__Expression])", mdx);
        }

        [Fact]
        public void GroupsAreAggregatedByTheServerUnderTheCalculatedMeasure()
        {
            var groups = new Dictionary<string, ICollection<string>> { { "[Customer].[__Group]", new[] { "[Customer].&[O'Hara]", "[Customer].&[Ann]" } } };
            // A group member is defined as Aggregate over the set of its members, with single
            // quotes doubled as in O''Hara.
            Assert.Equal("WITH MEMBER [Customer].[__Group] AS 'Aggregate({[Customer].&[O''Hara], [Customer].&[Ann]})' " +
                "SELECT {[Measures].[Avg Price]} ON COLUMNS FROM [Sales] WHERE ([Time].[1997], [Customer].[__Group])",
                TMDXBuilder.ExpressionQuery("Sales", groups, null, null, "[Measures].[Avg Price]", new[] { "[Time].[1997]", "[Customer].[__Group]" }, null));
            // A calculated measure defined after the groups gets SOLVE_ORDER = 1 and becomes the
            // column.
            Assert.Equal("WITH MEMBER [Customer].[__Group] AS 'Aggregate({[Customer].&[O''Hara], [Customer].&[Ann]})' " +
                "MEMBER [Measures].[__Expression] AS '[Measures].[Profit] / [Measures].[Sales]', SOLVE_ORDER = 1 " +
                "SELECT {[Measures].[__Expression]} ON COLUMNS FROM [Sales] WHERE ([Customer].[__Group])",
                TMDXBuilder.ExpressionQuery("Sales", groups, "[Measures].[__Expression]", "[Measures].[Profit] / [Measures].[Sales]",
                "[Measures].[__Expression]", new[] { "[Customer].[__Group]" }, null));
        }

        [Fact]
        public void DrillthroughLimitsRowsAndNamesColumns()
        {
            // A positive row limit adds MAXROWS, and RETURN lists the given columns.
            Assert.Equal("DRILLTHROUGH MAXROWS 100 SELECT FROM [Sales] WHERE ([Time].[1997], [Measures].[Unit Sales]) RETURN [$Time].[Year]",
                TMDXBuilder.Drillthrough("Sales", new[] { "[Time].[1997]", "[Measures].[Unit Sales]" }, 100, new[] { "[$Time].[Year]" }));
            // A zero limit, null columns and an empty slicer drop MAXROWS, RETURN and WHERE.
            Assert.Equal("DRILLTHROUGH SELECT FROM [Sales]", TMDXBuilder.Drillthrough("Sales", new string[0], 0, null));
        }

        [Fact]
        public void UpdateCubeWritesTheValueInvariantWithTheMethod()
        {
            // The decimal is written with a period regardless of the current culture, and the
            // writeback method chooses the closing keyword.
            Assert.Equal("UPDATE CUBE [Budget] SET ([Time].[1997], [Measures].[Amount]) = 1234.5 USE_WEIGHTED_INCREMENT",
                TMDXBuilder.UpdateCube("Budget", new[] { "[Time].[1997]", "[Measures].[Amount]" }, 1234.5m, TWritebackMethod.wmWeightedIncrement));
        }

        [Fact]
        public void CaptionAndDateFiltersFilterTheLevelsMembers()
        {
            // Starts-with compares the first characters of the caption. Left takes 3 because
            // "Sa\"" has three characters, and the double quote inside it is doubled in the
            // literal.
            Assert.Equal("Filter([Store].[City].Members, Left([Store].[City].Hierarchy.CurrentMember.Member_Caption, 3) = \"Sa\"\"\")",
                TMDXBuilder.FilterSet("[Store].[City]", TOLAPFilterType.ftOnCaption, TOLAPFilterCondition.fcStartsWith, "Sa\"", null));
            // Dates given as "01/31/1997" or as "1997-02-28" both come out in one form that
            // includes the time, and not-between negates the closed range.
            Assert.Equal("Filter([Time].[Day].Members, NOT (CDate([Time].[Day].Hierarchy.CurrentMember.MemberValue) >= CDate(\"1997-01-31 00:00:00\") AND " +
                "CDate([Time].[Day].Hierarchy.CurrentMember.MemberValue) <= CDate(\"1997-02-28 00:00:00\")))",
                TMDXBuilder.FilterSet("[Time].[Day]", TOLAPFilterType.ftOnDate, TOLAPFilterCondition.fcNotBetween, "01/31/1997", "1997-02-28"));
        }

        [Fact]
        public void KpiShowModesAskForTheirPartOfTheKpi()
        {
            // KPIPart swaps the function of a KPIValue reference for the one the show mode asks
            // for and keeps the KPI name.
            Assert.Equal("KPIStatus(\"Growth\")", TMDXBuilder.KPIPart(TMDXBuilder.KPI("KPIValue", "Growth"), TMeasureShowModeType.smKPIStatus));
        }

        [Fact]
        public void PropertiesQueryAsksForTheLevelsPropertiesOnRows()
        {
            // The column set is empty, and each property name is prefixed with the level name.
            Assert.Equal("SELECT {} ON COLUMNS, [Time].[Year].Members DIMENSION PROPERTIES [Time].[Year].[Leap] ON ROWS FROM [Sales]",
                TMDXBuilder.PropertiesQuery("Sales", "[Time].[Year]", new[] { "Leap" }));
        }

        [Fact]
        public void CubeNameWithBracketIsEscaped()
        {
            // A closing bracket inside a name is doubled before the whole name is put in brackets.
            Assert.Equal("[a]]b]", TMDXBuilder.Bracket("a]b"));
        }
    }
}
