/*
 * Tests the file import adapter. It covers parsing the XML parameter string, detecting delimiters
 * and encodings, and building column and format file data. It also loads a delimited file into a
 * table on a TDS server started for each test. xUnit makes a new instance per test, so each test
 * gets its own temp folder, a user file named through NTLM_USER_FILE, and a running server, all
 * removed or stopped in Dispose. SalesXml supplies the shared import settings pointing at that
 * server. AssertLoaded reads the destination table back and compares it with the two data rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.File.Adapter;
using SqlServerStandIn;
using Xunit;

namespace Tests.FileAdapter
{
    public class FileAdapterTests : IDisposable
    {
        /// <summary>
        /// A fresh folder name per instance keeps runs from sharing files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "fa" + Guid.NewGuid().ToString("N"));
        readonly TdsServer server = new TdsServer(0);

        public FileAdapterTests()
        {
            Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(Path.Combine(dir, "ntlm_user"), "STANDIN:tester:secret\n");
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", Path.Combine(dir, "ntlm_user"));
            server.Start();
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Builds the format XML from name/value pairs in order. An odd count throws on the missing
        /// value. Values are inserted as given, so they must not contain quotes or '&lt;'.
        /// </summary>
        static string Xml(params string[] pairs)
        {
            var sb = new StringBuilder("<ImportFileFormat><Formats>");
            for (int i = 0; i < pairs.Length; i += 2)
                sb.AppendFormat("<x Name=\"{0}\" Value=\"{1}\"/>", pairs[i], pairs[i + 1]);
            return sb.Append("</Formats></ImportFileFormat>").ToString();
        }

        [Fact]
        public void FormatStringIsReadIntoParameters()
        {
            var p = new Parameter(Xml("T_SourceFileFullName", @"c:\in\Sales.csv", "T_FileType", "csv",
                "T_UseWorkFolder", "TRUE", "T_WorkFolderPath", @"c:\work\", "T_FlatFileDelimiter", @"\t",
                "T_DestinationDB", "Stage", "T_DestinationTableSchema", "dbo", "T_DestinationTable", "Sales",
                "T_UseErrorFolder", "yes"));
            // The full name is split at the last backslash into file name and folder, and the
            // folder loses its trailing separator. "TRUE" reads as true but "yes" as false, and
            // the escaped \t becomes a real tab.
            Assert.Equal("Sales.csv", p.SourceFileName);
            Assert.Equal(@"c:\in", p.SourceFilePath);
            Assert.Equal("csv", p.SourceFileNameExtension);
            Assert.True(p.UseWorkFolder);
            Assert.False(p.UseErrorFolder);
            Assert.Equal(@"c:\work", p.WorkFolderPath);
            Assert.Equal("\t", p.FileDelimiter);
            Assert.Equal("Stage.dbo.Sales", p.GetTableNameWithDBAndSchema());
            // A format entry with no Value attribute fails with a parse error.
            var ex = Assert.Throws<Exception>(() => new Parameter("<ImportFileFormat><Formats><x Name=\"T_FileType\"/></Formats></ImportFileFormat>"));
            Assert.StartsWith("ERROR in parse XML format String", ex.Message);
        }

        [Fact]
        public void DelimiterAndEncodingAreDetectedFromTheFile()
        {
            Assert.Equal(",", Parameter.GetDelimiter("Id,Name,Age", false));
            Assert.Equal("|", Parameter.GetDelimiter("1|ab|cd|x", false));
            string ascii = Path.Combine(dir, "a.txt"), wide = Path.Combine(dir, "w.txt");
            // Written without a byte order mark, ASCII-only text is detected as ASCII; the UTF-16
            // file carries a mark and is detected as Unicode.
            System.IO.File.WriteAllText(ascii, "Id;Name;Age\r\n1;Ann;30\r\n", new UTF8Encoding(false));
            System.IO.File.WriteAllText(wide, "Id;Name\r\n", Encoding.Unicode);
            Assert.Equal(Encoding.ASCII, Parameter.GetFileEncoding(ascii));
            Assert.Equal(Encoding.Unicode, Parameter.GetFileEncoding(wide));
            var p = new Parameter(Xml("T_SourceFileFullName", ascii, "T_FileType", "txt"));
            Assert.Equal(";", p.GetDelimiter());
            // The row delimiter comes back in escaped form, as backslash-r backslash-n, not as the
            // control characters.
            Assert.Equal("\\r\\n", p.GetRowDelimiter(ascii));
            Assert.Equal("char", p.GetDataFileTypeFromDifferentFileEncoding());
        }

        [Fact]
        public void FlatFileColumnsFeedTheFormatFile()
        {
            string file = Path.Combine(dir, "t.txt");
            System.IO.File.WriteAllText(file, "Id\tName\tAge\n1\tAnn\t30\n");
            var p = new Parameter(Xml("T_SourceFileFullName", file, "T_FileType", "txt", "T_UseFirstRowAsColumnName", "true",
                "T_FlatFileDelimiter", @"\t", "T_DestinationTableSchema", "dbo", "T_DestinationTable", "T"));
            // Produces one row per header column of the file (Id, Name, Age), each with the tab as
            // its delimiter.
            var table = SqlResourceHelper.GetFlatFileDelimiter(p);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("Name", table.Rows[1]["ColumnName"]);
            Assert.Equal("\t", table.Rows[0]["MappingDelimiter"]);
            // With these parameters the generated format file text is empty.
            Assert.Equal(string.Empty, SqlResourceHelper.GenerateFormatFile(p));
        }

        [Fact]
        public void ExternalBcpCommandUsesAllItsArguments()
        {
            // Fills all nine placeholders. The ending shows the last two arguments made it into
            // the command: 10 after -m, then the batch option. The double space comes from the
            // leading space of " -b 500 ".
            string cmd = string.Format(SqlResourceHelper.SQLCommand, "db.dbo.t", "f.txt", "\\t", "-F 2", "srv", "", " -f x.fmt", "10", " -b 500 ");
            Assert.EndsWith("-m 10  -b 500 ", cmd);
        }

        const string Data = "Id;Name;City\r\n1;Ann;Oslo\r\n2;Bob;Rome\r\n";

        /// <summary>
        /// Common settings: the header row gives column names, the table is recreated, and the
        /// destination is Stage.dbo.Sales on the local server. Extra pairs are appended after
        /// these.
        /// </summary>
        string SalesXml(string source, params string[] more)
        {
            return Xml(new[] { "T_SourceFileFullName", source, "T_FileType", "txt", "T_FlatFileDelimiter", ";", "T_UseFirstRowAsColumnName", "true",
                "T_RecreateDestinationTable", "true", "T_DestinationServer", "127.0.0.1," + server.Port, "T_DestinationDB", "Stage",
                "T_DestinationTableSchema", "dbo", "T_DestinationTable", "Sales", "T_ColumnNameList", "", "T_ExcelSheetNameWithArea", "" }.Concat(more).ToArray());
        }

        void AssertLoaded()
        {
            // Joins each row's values with ';' so the rows compare directly with the data lines of
            // Data.
            var read = SqlResourceHelper.ExecuteToDataSet(string.Format(SqlResourceHelper.SSPIConnectionString, "127.0.0.1," + server.Port, "Stage"), "SELECT * FROM Stage.dbo.Sales");
            Assert.Equal(new[] { "1;Ann;Oslo", "2;Bob;Rome" }, read.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(";", r.ItemArray)));
        }

        [Fact]
        public void BulkInsertImportLoadsTheRowsAndArchivesTheWorkFile()
        {
            string src = dir + "\\Sales.txt", work = Path.Combine(dir, "work"), archive = Path.Combine(dir, "archive");
            System.IO.File.WriteAllText(src, Data);
            // In move mode with work and archive folders, the source leaves its place and the work
            // copy is gone after loading. Only the archive copy remains, unchanged, and the log in
            // the temp folder records the count.
            string result = ClientControl.ImportFileToDatabase(SalesXml(src, "T_UseWorkFolder", "true", "T_WorkFolderPath", work, "T_CopyOrMove", "move",
                "T_UseArchiveFolder", "true", "T_ArchiveFolderPath", archive));
            Assert.Contains("2 Records Been Loaded", result);
            AssertLoaded();
            Assert.False(System.IO.File.Exists(src));
            Assert.False(System.IO.File.Exists(Path.Combine(work, "Sales.txt")));
            Assert.Equal(Data, System.IO.File.ReadAllText(Path.Combine(archive, "Sales.txt")));
            Assert.Contains("2 Records Been Loaded", System.IO.File.ReadAllText(Path.Combine(dir, "MsFileAdapterLog.txt")));
        }

        [Fact]
        public void Utf8FileWithByteOrderMarkIsImported()
        {
            string src = dir + "\\Sales.txt";
            System.IO.File.WriteAllText(src, Data, new UTF8Encoding(true));
            Assert.Contains("2 Records Been Loaded", ClientControl.ImportFileToDatabase(SalesXml(src)));
            AssertLoaded();
        }

        [Fact]
        public void BulkTableKeepsIdenticalRows()
        {
            var p = new Parameter(SalesXml(Path.Combine(dir, "Sales.txt")));
            // The destination table is created first, so SetBulkTable runs against an existing
            // table.
            SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(p), "CREATE TABLE Stage.dbo.Sales (Id NVARCHAR(MAX) NULL, Name NVARCHAR(MAX) NULL, City NVARCHAR(MAX) NULL)");
            var source = new DataTable();
            source.Columns.Add("Id"); source.Columns.Add("Name"); source.Columns.Add("City");
            source.Rows.Add("1", "Ann", "Oslo");
            source.Rows.Add("1", "Ann", "Oslo");
            // Two identical rows must both come back, not be merged into one.
            Assert.Equal(2, SqlResourceHelper.SetBulkTable(source, "Sales", p).Rows.Count);
        }

        [Theory]
        [InlineData("bcp", "false")]
        [InlineData("externalbcp", "true")]
        public void BcpImportLoadsTheRowsWithAnErrorFile(string importType, string formatFile)
        {
            string src = Path.Combine(dir, "Sales.txt");
            System.IO.File.WriteAllText(src, Data);
            // the folder ends in '/' so the format file path stays whole after Mono drops the backslash from bcp.exe's arguments
            var output = FileClient.ImportFile(SalesXml(src, "T_UseBulkInsertFormatFile", formatFile, "T_BulkInsertFormatFileFolder", dir + "/",
                "T_UseErrorFolder", "true", "T_ErrorFolderPath", Path.Combine(dir, "error")), false, importType);
            // Each output row's first column is a line of the tool's output; one of those lines
            // must report both rows copied.
            Assert.Contains("2 rows copied.", output.Tables[0].Rows.Cast<DataRow>().Select(r => r[0] as string));
            AssertLoaded();
        }

        [Fact]
        public void ImportIntoAMissingTableWithoutColumnNamesEndsInTheErrorFolder()
        {
            string src = dir + "\\Sales.txt", work = Path.Combine(dir, "work"), err = Path.Combine(dir, "error");
            const string error = "ERROR-Must set T_ColumnNameList or set T_RecreateDestinationTable as true or set T_UseFirstRowAsColumnName as true, Because T_DestinationTable isn't existent in DB.";
            System.IO.File.WriteAllText(src, Data);
            // T_UseFirstRowAsColumnName is given twice, and the later false must win for the
            // missing-table error to arise. Copy mode keeps the source, the failed file goes to
            // the error folder, and no work copy is left behind.
            string result = ClientControl.ImportFileToDatabase(SalesXml(src, "T_UseFirstRowAsColumnName", "false", "T_RecreateDestinationTable", "false",
                "T_UseWorkFolder", "true", "T_WorkFolderPath", work, "T_CopyOrMove", "copy", "T_UseErrorFolder", "true", "T_ErrorFolderPath", err));
            Assert.Contains(error, result);
            Assert.True(System.IO.File.Exists(src));
            Assert.True(System.IO.File.Exists(Path.Combine(err, "Sales.txt")));
            Assert.False(System.IO.File.Exists(Path.Combine(work, "Sales.txt")));
            Assert.Contains(error, System.IO.File.ReadAllText(Path.Combine(dir, "MsFileAdapterLog.txt")));
        }
    }
}
