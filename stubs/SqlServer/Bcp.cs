// Stand-in for the bcp utility's copy-in (not the real utility), shared by the stand-in server's xp_cmdshell
// and the stand-in bcp.exe: reads "table in file" and its options (-t -r -F -L -m -f -C -w -c -e -b -S -T -U -P -d),
// loads the file as the BULK INSERT they describe, and writes bcp's output lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace SqlServerStandIn
{
    static class Bcp
    {
        /// <summary>Splits a command line at blanks outside double quotes.</summary>
        public static List<string> Split(string command)
        {
            var args = new List<string>();
            StringBuilder current = null;
            bool quoted = false;
            foreach(char c in command)
            {
                if(c == '"') { quoted = !quoted; current = current ?? new StringBuilder(); }
                else if(char.IsWhiteSpace(c) && !quoted) { if(current != null) args.Add(current.ToString()); current = null; }
                else (current = current ?? new StringBuilder()).Append(c);
            }
            if(current != null) args.Add(current.ToString());
            return args;
        }

        /// <summary>Runs "table in file options"; load takes the options and the BULK INSERT and returns the rows stored.</summary>
        public static List<string> Run(IList<string> args, Func<Dictionary<char, string>, string, int> load)
        {
            var watch = Stopwatch.StartNew();
            try
            {
                if(args.Count < 3 || !args[1].Equals("in", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("the bcp stand-in copies in only: bcp table in datafile [options]");
                var options = new Dictionary<char, string>();
                for(int i = 3; i < args.Count; i++)
                {
                    string a = args[i];
                    if(a.Length < 2 || a[0] != '-') throw new ArgumentException("Unknown argument '" + a + "' on command line.");
                    options[a[1]] = "trFLfmebSUPCdha".IndexOf(a[1]) < 0 ? "" : a.Length > 2 ? a.Substring(2) : ++i < args.Count ? args[i] : "";
                }
                string sql = "BULK INSERT " + args[0] + " FROM '" + Quote(args[2]) + "' WITH (DATAFILETYPE = '" + (options.ContainsKey('w') ? "widechar" : "char")
                    + "', FIELDTERMINATOR = '" + Quote(Get(options, 't', "\\t")) + "', ROWTERMINATOR = '" + Quote(Get(options, 'r', "\\r\\n"))
                    + "', FIRSTROW = " + Get(options, 'F', "1") + ", MAXERRORS = " + Get(options, 'm', "10")
                    + (options.ContainsKey('L') ? ", LASTROW = " + options['L'] : "") + (options.ContainsKey('C') ? ", CODEPAGE = '" + Quote(options['C']) + "'" : "")
                    + (options.ContainsKey('f') ? ", FORMATFILE = '" + Quote(options['f']) + "'" : "") + ")";
                int rows = load(options, sql);
                long ms = Math.Max(1, watch.ElapsedMilliseconds);
                return new List<string> { null, "Starting copy...", null, rows + " rows copied.", "Network packet size (bytes): 4096",
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Clock Time (ms.) Total     : {0,-6} Average : ({1:F2} rows per sec.)", ms, rows * 1000.0 / ms), null };
            }
            catch(Exception e)
            {
                return new List<string> { null, "Starting copy...", "SQLState = S1000, NativeError = 0", "Error = " + e.Message, null, "BCP copy in failed", null };
            }
        }

        static string Get(Dictionary<char, string> options, char key, string value) { return options.ContainsKey(key) ? options[key] : value; }
        static string Quote(string text) { return text.Replace("'", "''"); }
    }
}
