// Stand-in for SQL Server's BULK INSERT (not the real server): reads a data file with the field and row
// terminators or a non-XML format file, DATAFILETYPE, CODEPAGE, FIRSTROW, LASTROW and MAXERRORS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    static class Bulk
    {
        class Field
        {
            public string Terminator;
            public int Column;
        }

        /// <summary>The rows read from the file for the table; nothing is stored when the errors pass MAXERRORS.</summary>
        public static List<object[]> Load(Table table, string file, string with)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach(string option in Database.SplitTopLevel(with))
            {
                var m = Regex.Match(option, @"^\s*(?<k>\w+)\s*(?:=\s*(?:N?'(?<v>(?:''|[^'])*)'|(?<v>\S+)))?\s*$");
                if(!m.Success) throw new SqlError(102, "Incorrect syntax near '" + option.Trim() + "'.");
                options[m.Groups["k"].Value] = m.Groups["v"].Value.Replace("''", "'");
            }
            bool wide = Get(options, "DATAFILETYPE", "char").StartsWith("widechar", StringComparison.OrdinalIgnoreCase);
            List<Field> fields;
            if(options.ContainsKey("FORMATFILE")) fields = FormatFile(options["FORMATFILE"], table, ref wide);
            else
            {
                string fieldTerminator = Unescape(Get(options, "FIELDTERMINATOR", "\\t")), rowTerminator = Unescape(Get(options, "ROWTERMINATOR", "\\n"));
                fields = table.Columns.Select((c, i) => new Field { Column = i + 1, Terminator = i < table.Columns.Count - 1 ? fieldTerminator : rowTerminator }).ToList();
            }
            // a wide file's terminators given as their UTF-16 bytes ("\r\0\n\0", as the format files of wide data have them) are those characters
            if(wide)
                foreach(var f in fields.Where(f => f.Terminator.IndexOf('\0') >= 0 && f.Terminator.Length % 2 == 0 && f.Terminator.All(c => c < 256)))
                    f.Terminator = Encoding.Unicode.GetString(f.Terminator.Select(c => (byte)c).ToArray());
            if(fields.Any(f => f.Terminator.Length == 0)) throw new SqlError(4824, "Cannot bulk load: the SQL Server stand-in reads terminated fields only.");
            string path = Local(file);
            if(!File.Exists(path)) throw new SqlError(4860, "Cannot bulk load. The file \"" + file + "\" does not exist or you don't have file access rights.");
            // Without CODEPAGE the bytes are read as Latin-1 (RAW, one char per byte), while SQL
            // Server's default is OEM. OEM here is always code page 437 rather than the server's
            // own OEM code page.
            string text = (wide ? Encoding.Unicode : CodePage(Get(options, "CODEPAGE", "RAW"))).GetString(File.ReadAllBytes(path));
            if(wide) text = text.TrimStart('\uFEFF');
            int first = Number(options, "FIRSTROW", 1), last = Number(options, "LASTROW", 0), maxErrors = Number(options, "MAXERRORS", 10), errors = 0;
            var rows = new List<object[]>();
            for(int pos = 0, record = 1; pos < text.Length && (last == 0 || record <= last); record++)
            {
                var row = new object[table.Columns.Count];
                bool complete = true;
                foreach(var field in fields)
                {
                    int end = text.IndexOf(field.Terminator, pos, StringComparison.Ordinal);
                    if(end < 0 && field != fields[fields.Count - 1]) { complete = false; pos = text.Length; break; }
                    if(end < 0) end = text.Length;
                    // A value is kept as the field's text and never converted to the column's
                    // type, as SQL Server would do. An empty field stays null.
                    if(field.Column > 0 && end > pos) row[field.Column - 1] = text.Substring(pos, end - pos);
                    pos = Math.Min(text.Length, end + field.Terminator.Length);
                }
                if(record < first) continue;
                if(complete) rows.Add(row);
                else if(++errors > maxErrors) throw new SqlError(4832, "Bulk load: An unexpected end of file was encountered in the data file.");
            }
            return rows;
        }

        /// <summary>A non-XML format file: version, field count, then one line per field.</summary>
        static List<Field> FormatFile(string file, Table table, ref bool wide)
        {
            string path = Local(file);
            if(!File.Exists(path)) throw new SqlError(4861, "Cannot bulk load because the file \"" + file + "\" could not be opened.");
            var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToList();
            int count;
            if(lines.Count < 2 || !int.TryParse(lines[1].Trim(), out count) || lines.Count < count + 2)
                throw new SqlError(4822, "Cannot bulk load. Invalid number of columns in the format file \"" + file + "\".");
            var fields = new List<Field>();
            bool allWide = true;
            foreach(string line in lines.Skip(2).Take(count))
            {
                var m = Regex.Match(line, @"^\s*\d+\s+(?<type>\w+)\s+\d+\s+\d+\s+""(?<term>(?:\\.|[^""\\])*)""\s+(?<column>\d+)\s");
                if(!m.Success) throw new SqlError(4823, "Cannot bulk load. Invalid column number in the format file \"" + file + "\".");
                var field = new Field { Terminator = Unescape(m.Groups["term"].Value), Column = int.Parse(m.Groups["column"].Value) };
                if(field.Column > table.Columns.Count) throw new SqlError(4823, "Cannot bulk load. Invalid column number in the format file \"" + file + "\".");
                allWide &= m.Groups["type"].Value.Equals("SQLNCHAR", StringComparison.OrdinalIgnoreCase);
                fields.Add(field);
            }
            wide |= allWide;
            return fields;
        }

        /// <summary>Terminator text: \t \n \r \0 \\ \" escapes or a 0x hexadecimal byte.</summary>
        static string Unescape(string text)
        {
            if(text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) return ((char)Convert.ToInt32(text.Substring(2), 16)).ToString();
            var b = new StringBuilder();
            for(int i = 0; i < text.Length; i++)
            {
                int k = text[i] == '\\' && i + 1 < text.Length ? "tnr0\\\"".IndexOf(text[i + 1]) : -1;
                if(k < 0) b.Append(text[i]);
                else { b.Append("\t\n\r\0\\\""[k]); i++; }
            }
            return b.ToString();
        }

        static Encoding CodePage(string codePage)
        {
            try
            {
                switch(codePage.ToUpperInvariant())
                {
                    case "RAW": return Encoding.GetEncoding(28591);
                    case "ACP": return Encoding.GetEncoding(1252);
                    case "OEM": return Encoding.GetEncoding(437);
                    default: return Encoding.GetEncoding(int.Parse(codePage));
                }
            }
            catch(Exception) { throw new SqlError(2775, "The code page " + codePage + " is not supported by the server."); }
        }

        /// <summary>A path as the server's file system takes it (Windows separators on other systems).</summary>
        internal static string Local(string path) { return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path; }

        static string Get(Dictionary<string, string> options, string key, string value) { return options.ContainsKey(key) ? options[key] : value; }

        static int Number(Dictionary<string, string> options, string key, int value)
        {
            if(!options.ContainsKey(key)) return value;
            if(!int.TryParse(options[key], out value)) throw new SqlError(102, "Incorrect syntax near '" + options[key] + "'.");
            return value;
        }
    }
}
