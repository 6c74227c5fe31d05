using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>
    /// Builds the MDX text the server cube sends: the query for one line of cell values, the
    /// query for one calculated or group cell, the drillthrough and the writeback statements. Names given
    /// are server unique names; filters are the sets of visible members of filtered hierarchies,
    /// applied as nested subcubes.
    /// </summary>
    public static class TMDXBuilder
    {
        /// <summary>"[name]", with closing brackets doubled.</summary>
        public static string Bracket(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>"{a, b, c}"</summary>
        public static string Set(IEnumerable<string> members)
        {
            return "{" + string.Join(", ", members) + "}";
        }

        /// <summary>The members of a level; only the given ones of it when there are some.</summary>
        public static string LevelSet(string level, ICollection<string> members)
        {
            if (members == null || members.Count == 0) return level + ".Members";
            return Set(members);
        }

        /// <summary>The cube, inside one subcube per filter set.</summary>
        public static string From(string cube, IList<ICollection<string>> filters)
        {
            string s = Bracket(cube);
            if (filters != null)
                foreach (ICollection<string> f in filters)
                    s = "(SELECT " + Set(f) + " ON COLUMNS FROM " + s + ")";
            return s;
        }

        private static string Where(ICollection<string> tuple)
        {
            return tuple == null || tuple.Count == 0 ? "" : " WHERE (" + string.Join(", ", tuple) + ")";
        }

        /// <summary>
        /// One line: the measure on columns, the non-empty cross join of the level sets on rows.
        /// Without levels the measure's total is the only cell.
        /// </summary>
        public static string LineQuery(string cube, string measure, IList<string> levelSets, IList<ICollection<string>> filters)
        {
            StringBuilder sb = new StringBuilder("SELECT {" + measure + "} ON COLUMNS");
            if (levelSets.Count > 0)
                sb.Append(", NON EMPTY " + string.Join(" * ", levelSets.Select(s => "{" + s + "}")) + " ON ROWS");
            sb.Append(" FROM " + From(cube, filters));
            return sb.ToString();
        }

        /// <summary>
        /// One cell of query-scoped members, the measure Column on columns: each group (a member
        /// that the tuple holds, to the members it stands for) is their Aggregate, and Name (a
        /// measure, or a member that the tuple holds), when given, is the expression, solved over
        /// the groups.
        /// </summary>
        public static string ExpressionQuery(string cube, IDictionary<string, ICollection<string>> groups, string name, string expression, string column, ICollection<string> tuple, IList<ICollection<string>> filters)
        {
            StringBuilder sb = new StringBuilder("WITH");
            foreach (KeyValuePair<string, ICollection<string>> g in groups)
                sb.Append(" MEMBER " + g.Key + " AS '" + ("Aggregate(" + Set(g.Value) + ")").Replace("'", "''") + "'");
            if (name != null)
                sb.Append(" MEMBER " + name + " AS '" + expression.Replace("'", "''") + "'" + (groups.Count > 0 ? ", SOLVE_ORDER = 1" : ""));
            return sb + " SELECT {" + column + "} ON COLUMNS FROM " + From(cube, filters) + Where(tuple);
        }

        /// <summary>
        /// The detail rows under one cell; MAXROWS only when rows is positive, RETURN only when
        /// columns are named.
        /// </summary>
        public static string Drillthrough(string cube, ICollection<string> tuple, int rows, ICollection<string> columns)
        {
            StringBuilder sb = new StringBuilder("DRILLTHROUGH");
            if (rows > 0) sb.Append(" MAXROWS " + rows);
            sb.Append(" SELECT FROM " + Bracket(cube) + Where(tuple));
            if (columns != null && columns.Count > 0) sb.Append(" RETURN " + string.Join(", ", columns));
            return sb.ToString();
        }

        /// <summary>
        /// The members of a level that pass a context filter on their captions, or on their
        /// values as dates; null for a condition these filters do not have.
        /// </summary>
        public static string FilterSet(string level, TOLAPFilterType type, TOLAPFilterCondition condition, string first, string second)
        {
            bool date = type == TOLAPFilterType.ftOnDate;
            string x = date ? "CDate(" + level + ".Hierarchy.CurrentMember.MemberValue)" : level + ".Hierarchy.CurrentMember.Member_Caption";
            string a = Literal(first, date), b = Literal(second, date), c;
            switch (condition)
            {
                case TOLAPFilterCondition.fcEqual: c = x + " = " + a; break;
                case TOLAPFilterCondition.fcNotEqual: c = x + " <> " + a; break;
                case TOLAPFilterCondition.fcLess: c = x + " < " + a; break;
                case TOLAPFilterCondition.fcNotLess: c = x + " >= " + a; break;
                case TOLAPFilterCondition.fcGreater: c = x + " > " + a; break;
                case TOLAPFilterCondition.fcNotGreater: c = x + " <= " + a; break;
                case TOLAPFilterCondition.fcBetween: c = x + " >= " + a + " AND " + x + " <= " + b; break;
                case TOLAPFilterCondition.fcNotBetween: c = "NOT (" + x + " >= " + a + " AND " + x + " <= " + b + ")"; break;
                case TOLAPFilterCondition.fcStartsWith: c = "Left(" + x + ", " + first.Length + ") = " + a; break;
                case TOLAPFilterCondition.fcNotStartsWith: c = "Left(" + x + ", " + first.Length + ") <> " + a; break;
                case TOLAPFilterCondition.fcEndsWith: c = "Right(" + x + ", " + first.Length + ") = " + a; break;
                case TOLAPFilterCondition.fcNotEndsWith: c = "Right(" + x + ", " + first.Length + ") <> " + a; break;
                case TOLAPFilterCondition.fcContains: c = "InStr(" + x + ", " + a + ") > 0"; break;
                case TOLAPFilterCondition.fcNotContains: c = "InStr(" + x + ", " + a + ") = 0"; break;
                default: return null;
            }
            return "Filter(" + level + ".Members, " + c + ")";
        }

        /// <summary>A quoted MDX string; a date (read invariantly) as CDate of its ISO text.</summary>
        private static string Literal(string value, bool date)
        {
            if (value == null) return "";
            if (!date) return Quote(value);
            return "CDate(" + Quote(DateTime.Parse(value, DateTimeFormatInfo.InvariantInfo).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)) + ")";
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>A KPI function of the named KPI: KPIValue("Revenue").</summary>
        public static string KPI(string function, string name)
        {
            return function + "(" + Quote(name) + ")";
        }

        /// <summary>The part a KPI show mode shows of the KPI whose value is kpiValue: KPIGoal("Revenue") for smKPIGoal.</summary>
        public static string KPIPart(string kpiValue, TMeasureShowModeType mode)
        {
            return mode.ToString().Substring(2) + kpiValue.Substring("KPIValue".Length);
        }

        /// <summary>The members of a level with the values of its member properties.</summary>
        public static string PropertiesQuery(string cube, string level, IEnumerable<string> properties)
        {
            return "SELECT {} ON COLUMNS, " + level + ".Members DIMENSION PROPERTIES " +
                string.Join(", ", properties.Select(p => level + "." + Bracket(p))) + " ON ROWS FROM " + Bracket(cube);
        }

        /// <summary>Writes a value into a cell, spread down to the leaves by the method.</summary>
        public static string UpdateCube(string cube, ICollection<string> tuple, object value, TWritebackMethod method)
        {
            string v = value == null ? "NULL" : Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
            string use;
            switch (method)
            {
                case TWritebackMethod.wmEqualIncrement: use = "USE_EQUAL_INCREMENT"; break;
                case TWritebackMethod.wmWeightedAllocation: use = "USE_WEIGHTED_ALLOCATION"; break;
                case TWritebackMethod.wmWeightedIncrement: use = "USE_WEIGHTED_INCREMENT"; break;
                default: use = "USE_EQUAL_ALLOCATION"; break;
            }
            return "UPDATE CUBE " + Bracket(cube) + " SET (" + string.Join(", ", tuple) + ") = " + v + " " + use;
        }
    }
}
