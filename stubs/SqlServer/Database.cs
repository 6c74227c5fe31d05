// Stand-in for SQL Server (not the real server): tables held in memory and the statements run on them:
// IF [NOT] EXISTS (... OBJECT_ID(N'name') ...) with BEGIN ... END, DROP/CREATE/TRUNCATE TABLE, BULK INSERT,
// SELECT @@ROWCOUNT, SELECT * FROM a table, EXEC master..xp_cmdshell 'BCP ...' and the catalog queries of
// sys.schemas, syscolumns/sysobjects and INFORMATION_SCHEMA.TABLES. Anything else is an error naming it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public class Session
    {
        public string Database = "master";
        public int RowCount;
    }

    /// <summary>A result set (Columns set) or a statement's row count (Count, -1 for none).</summary>
    public class Result
    {
        public string[] Columns;
        public List<object[]> Rows = new List<object[]>();
        public int Count = -1;
    }

    public class SqlError : Exception
    {
        public readonly int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    public class Column
    {
        public string Name, Type;
        public bool Nullable;
    }

    public class Table
    {
        public string Db, Schema, Name;
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();
    }

    public class Database
    {
        const string NamePattern = @"(?<name>(?:\[[^\]]*\]|[\w@#$]+)(?:\s*\.\s*(?:\[[^\]]*\]|[\w@#$]+)?)*)";
        const string Literal = @"N?'(?<{0}>(?:''|[^'])*)'";
        static readonly HashSet<string> Starts = new HashSet<string> { "SELECT", "IF", "ELSE", "BEGIN", "END", "DROP", "CREATE", "TRUNCATE", "BULK", "EXEC", "EXECUTE", "INSERT", "UPDATE", "DELETE", "MERGE", "DECLARE", "SET", ";" };
        readonly Dictionary<string, Table> tables = new Dictionary<string, Table>(StringComparer.OrdinalIgnoreCase);

        public void Execute(string sql, Dictionary<string, object> parameters, Session session, List<Result> results)
        {
            // Parameters are spliced into the SQL text as literals before parsing: null becomes
            // NULL, a long becomes a bare number, and anything else becomes an N'...' string. SQL
            // Server instead binds them as typed values. A name that is not in the dictionary is
            // left as written.
            if(parameters != null)
                sql = Regex.Replace(sql, @"(?<!@)@\w+", p => !parameters.ContainsKey(p.Value) ? p.Value : parameters[p.Value] == null ? "NULL"
                    : parameters[p.Value] is long ? parameters[p.Value].ToString() : "N'" + parameters[p.Value].ToString().Replace("'", "''") + "'");
            lock(tables) new Batch(this, sql, session, results).Run();
        }

        /// <summary>One batch: its tokens, walked statement by statement.</summary>
        class Batch
        {
            struct Tok { public int Start, End; public string Word; }

            readonly Database db;
            readonly string sql;
            readonly Session s;
            readonly List<Result> results;
            readonly List<Tok> t = new List<Tok>();

            public Batch(Database db, string sql, Session s, List<Result> results)
            {
                this.db = db; this.sql = sql; this.s = s; this.results = results;
                for(int i = 0; i < sql.Length;)
                {
                    char c = sql[i];
                    int start = i;
                    string word = null;
                    if(char.IsWhiteSpace(c)) { i++; continue; }
                    if(c == '-' && At(i + 1) == '-') { while(i < sql.Length && sql[i] != '\n') i++; continue; }
                    if(c == '/' && At(i + 1) == '*') { i = sql.IndexOf("*/", i + 2); i = i < 0 ? sql.Length : i + 2; continue; }
                    if(c == '\'' || (c == 'N' || c == 'n') && At(i + 1) == '\'')
                    {
                        i = sql.IndexOf('\'', i) + 1;
                        while(i < sql.Length && (sql[i] != '\'' || At(i + 1) == '\'')) i += sql[i] == '\'' ? 2 : 1;
                        i++;
                    }
                    else if(c == '[') { i = sql.IndexOf(']', i); i = i < 0 ? sql.Length : i + 1; }
                    else if(char.IsLetterOrDigit(c) || "_@#$.".IndexOf(c) >= 0)
                    {
                        while(i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$.".IndexOf(sql[i]) >= 0)) i++;
                        word = sql.Substring(start, i - start).ToUpperInvariant();
                    }
                    else word = sql[i++].ToString();
                    t.Add(new Tok { Start = start, End = Math.Min(i, sql.Length), Word = word });
                }
            }

            char At(int i) { return i < sql.Length ? sql[i] : '\0'; }
            bool Is(int i, string word) { return i < t.Count && t[i].Word == word; }

            public void Run()
            {
                int i = 0;
                Block(ref i, true, false);
            }

            void Block(ref int i, bool run, bool untilEnd)
            {
                while(i < t.Count)
                {
                    if(Is(i, ";")) { i++; continue; }
                    if(Is(i, "END"))
                    {
                        if(!untilEnd) throw new SqlError(156, "Incorrect syntax near the keyword 'END'.");
                        i++;
                        return;
                    }
                    Branch(ref i, run);
                }
                if(untilEnd) throw new SqlError(102, "Incorrect syntax: BEGIN without END.");
            }

            void Branch(ref int i, bool run)
            {
                if(Is(i, "BEGIN")) { i++; Block(ref i, run, true); }
                else if(Is(i, "IF")) If(ref i, run);
                else One(ref i, run);
            }

            void If(ref int i, bool run)
            {
                int start = i++;
                bool not = Is(i, "NOT");
                if(not) i++;
                if(!Is(i, "EXISTS") || !Is(i + 1, "(")) throw Unsupported(sql.Substring(t[start].Start));
                int open = ++i, depth = 0;
                do depth += Is(i, "(") ? 1 : Is(i, ")") ? -1 : 0; while(depth > 0 && ++i < t.Count);
                string condition = sql.Substring(t[open].Start, t[Math.Min(i, t.Count - 1)].End - t[open].Start);
                i++;
                bool hit = run && Exists(condition) != not;
                Branch(ref i, hit);
                if(Is(i, "ELSE")) { i++; Branch(ref i, run && !hit); }
            }

            /// <summary>One statement: up to the next statement keyword outside parentheses and CASE ... END.</summary>
            void One(ref int i, bool run)
            {
                int start = i++, depth = 0, cases = 0;
                if(t[start].Word == "BULK") i++;
                for(; i < t.Count; i++)
                {
                    string w = t[i].Word;
                    if(w == "(") depth++;
                    else if(w == ")") depth--;
                    else if(w == "CASE") cases++;
                    else if(w == "END" && cases > 0) cases--;
                    else if(depth == 0 && cases == 0 && w != null && Starts.Contains(w)) break;
                }
                if(run) Statement(sql.Substring(t[start].Start, t[Math.Min(i, t.Count) - 1].End - t[start].Start));
            }

            bool Exists(string condition)
            {
                var m = Regex.Match(condition, @"OBJECT_ID\s*\(\s*" + string.Format(Literal, "o") + @"\s*\)", RegexOptions.IgnoreCase);
                if(!m.Success) throw Unsupported("IF EXISTS " + condition);
                // Only the OBJECT_ID(N'name') literal counts, so the condition is true whenever
                // that table is in the store, whatever else the subquery says. SQL Server
                // evaluates the whole EXISTS query.
                return db.tables.ContainsKey(Key(Unquote(m.Groups["o"].Value)));
            }

            Match Is(string text, string pattern) { return Regex.Match(text, "^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline); }

            void Statement(string text)
            {
                Match m;
                if((m = Is(text, @"DROP\s+TABLE\s+" + NamePattern)).Success)
                {
                    if(!db.tables.Remove(Key(m.Groups["name"].Value)))
                        throw new SqlError(3701, "Cannot drop the table '" + m.Groups["name"].Value + "', because it does not exist or you do not have permission.");
                    Done(-1);
                }
                else if((m = Is(text, @"CREATE\s+TABLE\s+" + NamePattern + @"\s*\((?<columns>.*)\)")).Success) Create(m.Groups["name"].Value, m.Groups["columns"].Value);
                else if((m = Is(text, @"TRUNCATE\s+TABLE\s+" + NamePattern)).Success) { Find(m.Groups["name"].Value).Rows.Clear(); Done(-1); }
                else if((m = Is(text, @"BULK\s+INSERT\s+" + NamePattern + @"\s+FROM\s+" + string.Format(Literal, "file") + @"(?:\s+WITH\s*\((?<with>.*)\))?")).Success)
                {
                    var table = Find(m.Groups["name"].Value);
                    var rows = Bulk.Load(table, Unquote(m.Groups["file"].Value), m.Groups["with"].Value);
                    table.Rows.AddRange(rows);
                    Done(rows.Count);
                }
                else if(Is(text, @"SELECT\s+@@ROWCOUNT").Success) Rows(new[] { "" }, new[] { new object[] { s.RowCount } });
                else if((m = Is(text, @"SELECT\s+\*\s+FROM\s+sys\.schemas\s+WHERE\s+name\s*=\s*" + string.Format(Literal, "schema"))).Success)
                {
                    // Apart from the four fixed schemas, a schema exists here only while a table
                    // of the session's database uses it, and every principal_id is 1. In SQL
                    // Server a schema lasts until it is dropped, and guest, INFORMATION_SCHEMA and
                    // sys belong to other principals.
                    var schemas = new[] { "dbo", "guest", "INFORMATION_SCHEMA", "sys" }.Concat(InDb().Select(x => x.Schema)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    Rows(new[] { "name", "schema_id", "principal_id" }, schemas.Where(x => x.Equals(Unquote(m.Groups["schema"].Value), StringComparison.OrdinalIgnoreCase))
                        .Select(x => new object[] { x, schemas.IndexOf(x) + 1, 1 }));
                }
                else if(Regex.IsMatch(text, @"FROM\s+syscolumns\s+a\s", RegexOptions.IgnoreCase) && (m = Regex.Match(text, @"d\.name\s*=\s*" + string.Format(Literal, "table"))).Success)
                    Structure(text, Unquote(m.Groups["table"].Value));
                else if(Regex.IsMatch(text, @"^SELECT\s+syscolumns\.name\s+AS\s+ColumnName\s", RegexOptions.IgnoreCase) && (m = Regex.Match(text, @"sysobjects\.name\s*=\s*" + string.Format(Literal, "table"))).Success)
                    Rows(new[] { "ColumnName" }, InDb().Where(x => x.Name.Equals(Unquote(m.Groups["table"].Value), StringComparison.OrdinalIgnoreCase))
                        .SelectMany(x => x.Columns).Select(c => new object[] { c.Name }));
                else if((m = Is(text, @"SELECT\s+(?<columns>.+?)\s+FROM\s+INFORMATION_SCHEMA\.TABLES\b(?<where>.*)")).Success) InformationSchema(m.Groups["columns"].Value, m.Groups["where"].Value);
                else if((m = Is(text, @"SELECT\s+\*\s+FROM\s+" + NamePattern)).Success)
                {
                    var table = Find(m.Groups["name"].Value);
                    Rows(table.Columns.Select(c => c.Name).ToArray(), table.Rows.Select(r => (object[])r.Clone()));
                }
                else if((m = Is(text, @"EXEC(?:UTE)?\s+master\s*\.\s*(?:dbo)?\s*\.\s*xp_cmdshell\s+" + string.Format(Literal, "command"))).Success)
                {
                    var args = Bcp.Split(Unquote(m.Groups["command"].Value));
                    if(args.Count == 0 || !args[0].Equals("bcp", StringComparison.OrdinalIgnoreCase))
                        throw new SqlError(15281, "xp_cmdshell: the SQL Server stand-in runs the bcp command only, not '" + FirstWords(Unquote(m.Groups["command"].Value)) + "'.");
                    var output = Bcp.Run(args.Skip(1).ToList(), (options, bulkInsert) =>
                    {
                        var session = new Session { Database = s.Database };
                        db.Execute(bulkInsert, null, session, new List<Result>());
                        return session.RowCount;
                    });
                    Rows(new[] { "output" }, output.Select(line => new object[] { line }));
                }
                else throw Unsupported(text);
            }

            void Create(string name, string definitions)
            {
                string key = Key(name);
                if(db.tables.ContainsKey(key)) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
                var parts = Parts(name);
                var table = new Table { Name = parts[2], Schema = parts[1], Db = parts[0] };
                foreach(string definition in SplitTopLevel(definitions))
                {
                    var m = Regex.Match(definition, @"^\s*(?<c>\[(?:[^\]]|\]\])*\]|[^\s\[]+)\s+(?<type>\w+(?:\s*\([^)]*\))?)(?<rest>.*)$", RegexOptions.Singleline);
                    if(!m.Success) throw new SqlError(102, "Incorrect syntax near '" + FirstWords(definition) + "'.");
                    // Every column without NOT NULL is nullable here, PRIMARY KEY columns
                    // included. Type names are kept as unchecked text and constraints are dropped.
                    // SQL Server checks the types and makes primary key columns NOT NULL.
                    var column = new Column { Name = Unbracket(m.Groups["c"].Value), Type = m.Groups["type"].Value, Nullable = !Regex.IsMatch(m.Groups["rest"].Value, @"NOT\s+NULL", RegexOptions.IgnoreCase) };
                    if(table.Columns.Any(c => c.Name.Equals(column.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new SqlError(2705, "Column names in each table must be unique. Column name '" + column.Name + "' in table '" + name + "' is specified more than once.");
                    table.Columns.Add(column);
                }
                db.tables[key] = table;
                Done(-1);
            }

            /// <summary>The column layout that SqlResourceHelper.TableStructure selects, for the tables of that name.</summary>
            void Structure(string text, string tableName)
            {
                var schema = Regex.Match(text, @"s\.name\s*=\s*" + string.Format(Literal, "s"));
                var delimiter = Regex.Match(text, @"MappingDelimiter\s*=\s*" + string.Format(Literal, "d"));
                var rows = new List<object[]>();
                foreach(var table in InDb().Where(x => x.Name.Equals(tableName, StringComparison.OrdinalIgnoreCase)
                    && (!schema.Success || x.Schema.Equals(Unquote(schema.Groups["s"].Value), StringComparison.OrdinalIgnoreCase))))
                    for(int i = 0; i < table.Columns.Count; i++)
                    {
                        var c = table.Columns[i];
                        var type = Regex.Match(c.Type, @"^(?<t>\w+)(?:\s*\(\s*(?<len>\w+))?");
                        string name = type.Groups["t"].Value.ToLowerInvariant(), length = type.Groups["len"].Value;
                        bool sized = type.Groups["len"].Success && (name.Contains("char") || name.Contains("binary"));
                        object precision = !sized ? null : length.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? (object)(-1) : int.Parse(length);
                        string format = name == "varchar" ? "SQLVARYCHAR" : name == "varbinary" ? "SQLVARYBIN" : name == "float" ? "SQLFLT8" : name == "real" ? "SQLFLT4" : "SQL" + name.ToUpperInvariant();
                        rows.Add(new object[] { table.Schema, table.Name, i + 1, i + 1, delimiter.Success ? Unquote(delimiter.Groups["d"].Value) : "", c.Name,
                            c.Type, "", c.Nullable ? "NULL" : "NOT NULL", format, sized && (int)precision != -1 ? precision.ToString() : "", "", "",
                            name, precision, 0, c.Nullable ? "Y" : "", "" });
                    }
                Rows(new[] { "SchemaName", "TableName", "ColumnSeq", "MappingSeq", "MappingDelimiter", "ColumnName", "FullTypeDef", "IDDef", "IsNullableDef",
                    "formatFileType", "formatFileLength", "IsID", "IsPK", "Type", "Precision", "Scale", "IsNullable", "Defalut" }, rows);
            }

            /// <summary>SELECT columns FROM INFORMATION_SCHEMA.TABLES, filtered by its column = 'value' conditions.</summary>
            void InformationSchema(string columns, string where)
            {
                var all = new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" };
                var wanted = columns.Trim() == "*" ? all : columns.Split(',').Select(c => Unbracket(c.Trim())).ToArray();
                var rows = InDb().Select(x => new object[] { x.Db, x.Schema, x.Name, "BASE TABLE" });
                // Of the WHERE clause, only column = 'literal' tests on the four columns are
                // applied, each one ANDed and compared case-insensitively. Any other condition is
                // ignored, and TABLE_TYPE is always BASE TABLE, unlike SQL Server.
                foreach(Match condition in Regex.Matches(where, @"(?<c>\w+)\s*=\s*" + string.Format(Literal, "v"), RegexOptions.IgnoreCase))
                {
                    int c = Array.FindIndex(all, x => x.Equals(condition.Groups["c"].Value, StringComparison.OrdinalIgnoreCase));
                    if(c >= 0) rows = rows.Where(r => ((string)r[c]).Equals(Unquote(condition.Groups["v"].Value), StringComparison.OrdinalIgnoreCase)).ToList();
                }
                var index = wanted.Select(w => Array.FindIndex(all, x => x.Equals(w, StringComparison.OrdinalIgnoreCase))).ToArray();
                if(index.Contains(-1)) throw new SqlError(207, "Invalid column name '" + wanted[Array.IndexOf(index, -1)] + "'.");
                Rows(wanted, rows.Select(r => index.Select(i => r[i]).ToArray()));
            }

            void Rows(string[] columns, IEnumerable<object[]> rows)
            {
                var r = new Result { Columns = columns, Rows = rows.ToList() };
                r.Count = s.RowCount = r.Rows.Count;
                results.Add(r);
            }

            void Done(int count)
            {
                results.Add(new Result { Count = count });
                s.RowCount = Math.Max(count, 0);
            }

            Table Find(string name)
            {
                Table table;
                if(!db.tables.TryGetValue(Key(name), out table)) throw new SqlError(208, "Invalid object name '" + name + "'.");
                return table;
            }

            IEnumerable<Table> InDb() { return db.tables.Values.Where(x => x.Db.Equals(s.Database, StringComparison.OrdinalIgnoreCase)); }

            /// <summary>database, schema and table of a one to three part name, with the session's database and dbo filled in.</summary>
            List<string> Parts(string name)
            {
                var parts = new List<string> { "" };
                bool bracket = false;
                foreach(char c in name)
                {
                    if(c == '[' || c == ']') bracket = c == '[';
                    else if(c == '.' && !bracket) parts.Add("");
                    else if(bracket || !char.IsWhiteSpace(c)) parts[parts.Count - 1] += c;
                }
                while(parts.Count < 3) parts.Insert(0, "");
                // An unqualified name goes to dbo here, whereas SQL Server first looks in the
                // user's default schema.
                if(parts[0] == "") parts[0] = s.Database;
                if(parts[1] == "") parts[1] = "dbo";
                return parts.Skip(parts.Count - 3).ToList();
            }

            string Key(string name) { return string.Join(".", Parts(name)); }

            static Exception Unsupported(string text)
            {
                return new SqlError(102, "Incorrect syntax near '" + FirstWords(text) + "': the SQL Server stand-in does not run this statement.");
            }
        }

        static string FirstWords(string text) { return string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Take(4)); }
        static string Unquote(string literal) { return literal.Replace("''", "'"); }
        static string Unbracket(string name) { return name.StartsWith("[") && name.EndsWith("]") ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name; }

        /// <summary>Splits at commas outside parentheses, brackets and quotes.</summary>
        internal static List<string> SplitTopLevel(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false, bracket = false;
            for(int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if(c == '\'' && !bracket) quoted = !quoted;
                else if(quoted) continue;
                else if(c == '[' || c == ']') bracket = c == '[';
                else if(bracket) continue;
                else if(c == '(') depth++;
                else if(c == ')') depth--;
                else if(c == ',' && depth == 0) { parts.Add(text.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(text.Substring(start));
            return parts.Where(p => p.Trim().Length > 0).ToList();
        }
    }
}
