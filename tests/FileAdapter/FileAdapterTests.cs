using System;
using System.IO;
using System.Text;
using Microsoft.File.Adapter;
using Xunit;

namespace Tests.FileAdapter
{
    public class FileAdapterTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "fa" + Guid.NewGuid().ToString("N"));

        public FileAdapterTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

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
            Assert.Equal("Sales.csv", p.SourceFileName);
            Assert.Equal(@"c:\in", p.SourceFilePath);
            Assert.Equal("csv", p.SourceFileNameExtension);
            Assert.True(p.UseWorkFolder);
            Assert.False(p.UseErrorFolder);
            Assert.Equal(@"c:\work", p.WorkFolderPath);
            Assert.Equal("\t", p.FileDelimiter);
            Assert.Equal("Stage.dbo.Sales", p.GetTableNameWithDBAndSchema());
            var ex = Assert.Throws<Exception>(() => new Parameter("<ImportFileFormat><Formats><x Name=\"T_FileType\"/></Formats></ImportFileFormat>"));
            Assert.StartsWith("ERROR in parse XML format String", ex.Message);
        }

        [Fact]
        public void DelimiterAndEncodingAreDetectedFromTheFile()
        {
            Assert.Equal(",", Parameter.GetDelimiter("Id,Name,Age", false));
            Assert.Equal("|", Parameter.GetDelimiter("1|ab|cd|x", false));
            string ascii = Path.Combine(dir, "a.txt"), wide = Path.Combine(dir, "w.txt");
            System.IO.File.WriteAllText(ascii, "Id;Name;Age\r\n1;Ann;30\r\n", new UTF8Encoding(false));
            System.IO.File.WriteAllText(wide, "Id;Name\r\n", Encoding.Unicode);
            Assert.Equal(Encoding.ASCII, Parameter.GetFileEncoding(ascii));
            Assert.Equal(Encoding.Unicode, Parameter.GetFileEncoding(wide));
            var p = new Parameter(Xml("T_SourceFileFullName", ascii, "T_FileType", "txt"));
            Assert.Equal(";", p.GetDelimiter());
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
            var table = SqlResourceHelper.GetFlatFileDelimiter(p);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("Name", table.Rows[1]["ColumnName"]);
            Assert.Equal("\t", table.Rows[0]["MappingDelimiter"]);
            Assert.Equal(string.Empty, SqlResourceHelper.GenerateFormatFile(p));
        }

        [Fact]
        public void ExternalBcpCommandUsesAllItsArguments()
        {
            string cmd = string.Format(SqlResourceHelper.SQLCommand, "db.dbo.t", "f.txt", "\\t", "-F 2", "srv", "", " -f x.fmt", "10", " -b 500 ");
            Assert.EndsWith("-m 10  -b 500 ", cmd);
        }

        [Fact]
        public void FailedImportMovesTheWorkFileToTheErrorFolderAndLogs()
        {
            string src = dir + "\\Sales.csv", work = Path.Combine(dir, "work"), err = Path.Combine(dir, "error");
            System.IO.File.WriteAllText(src, "Id,Name\n1,Ann\n");
            string result = ClientControl.ImportFileToDatabase(Xml("T_SourceFileFullName", src, "T_FileType", "csv",
                "T_UseWorkFolder", "true", "T_WorkFolderPath", work, "T_CopyOrMove", "copy",
                "T_UseErrorFolder", "true", "T_ErrorFolderPath", err, "T_UseArchiveFolder", "false",
                "T_DestinationServer", "localhost,1", "T_DestinationDB", "Stage", "T_DestinationTableSchema", "dbo",
                "T_DestinationTable", "Sales", "T_ColumnNameList", "", "T_ExcelSheetNameWithArea", ""));
            Assert.Contains("ERROR-", result);
            Assert.True(System.IO.File.Exists(src));
            Assert.True(System.IO.File.Exists(Path.Combine(err, "Sales.csv")));
            Assert.False(System.IO.File.Exists(Path.Combine(work, "Sales.csv")));
            string log = System.IO.File.ReadAllText(Path.Combine(dir, "MsFileAdapterLog.txt"));
            Assert.Contains("stage database    : Stage", log);
            Assert.Contains("ERROR-", log);
        }
    }
}
