/*
 * Reads an XML format description, either from a file or from a string, and wraps it in a
 * Parameter. It then dispatches on the import type to one of three loaders: a bcp script run
 * through SqlResourceHelper.Import, a BULK INSERT statement run through ExecuteScalar, or a
 * bcp.exe process started from disk. Each loader calls BeforeImport first, then
 * GenerateFormatFile, and formats a command from a SqlResourceHelper template. It stores that
 * command in CurrentSQL, runs it, and can delete the format file afterwards. Results always come
 * back as a DataSet whose single table has one "output" column, with messages added as rows.
 */
using System;
using System.Data;
using System.IO;
using System.Diagnostics;

namespace Microsoft.File.Adapter
{
    /// <summary>
    /// Impport file through external or internal bcp or bulk insert command.
    /// </summary>
    public class FileClient
    {
        /// <summary>
        /// Holds the last command text built by any loader. It is assigned just before execution,
        /// so it still shows the command if execution throws. It is static, so every caller and
        /// thread shares one value, and each import overwrites it.
        /// </summary>
        public static string CurrentSQL { get; private set; } 

        /// <summary>
        /// Before import, create table and script if need.
        /// </summary>
        /// <param name="fileFormatParameter">Xml format</param>
        private static void BeforeImport(Parameter fileFormatParameter)
        {
            // The delimiter is checked before anything touches the database, so a missing
            // delimiter throws without creating or truncating a table.
            if(string.IsNullOrEmpty(fileFormatParameter.GetDelimiter()))
            {
                throw new Exception("ERROR-Can't find out row delimiter. please set T_FileDelimiter.");
            }
            else
            {
                DataTable tableinfo = SqlResourceHelper.CreateTable(fileFormatParameter);
                // Truncation uses the truncateTableSQL template with the schema-qualified name
                // only, on the same connection string the loaders use later.
                if(fileFormatParameter.TruncateTable)
                {
                    SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter),
                                                    String.Format(SqlResourceHelper.truncateTableSQL,
                                                        fileFormatParameter.GetTableNameWithSchema()));
                }

                // The loaders name their error files inside this folder, so it must exist before
                // the command runs. CreateDirectory also creates any missing parent directories.
                if(fileFormatParameter.UseErrorFolder && !Directory.Exists(fileFormatParameter.ErrorFolderPath))
                {
                    Directory.CreateDirectory(fileFormatParameter.ErrorFolderPath);
                }
            }
        }


        /// <summary>
        /// This shape is shared by all loaders: one table with a single "output" column of the
        /// default string type. Callers add one row per message.
        /// </summary>
        private static DataSet CreateOutputDataSet()
        {
            DataSet outputDataSet = new DataSet();
            DataTable outputDataTable = new DataTable();
            DataColumn outputDataCol = new DataColumn("output");

            outputDataTable.Columns.Add(outputDataCol);
            outputDataSet.Tables.Add(outputDataTable);

            return outputDataSet;
        }

        /// <summary>
        /// Import file through internal BCP command.
        /// </summary>
        /// <param name="formatXML">Xml format string or filepath</param>
        /// <param name="isFilePath">if formatXML is file path then set it be false or set be true</param>
        /// <returns>Dataset</returns>
        public static DataSet ImportFile(string formatXML, Boolean isFilePath, string importType = "bulkinsert")
        {
            // Starts empty, so an empty string argument and an empty file both end at the "Empty
            // xml" exception below.
            string formatStr = string.Empty;
            DataSet resultDataSet = CreateOutputDataSet();
            if(isFilePath)
            {
                // When isFilePath is true, formatXML is treated as a path, and a missing file
                // throws before any parsing happens.
                if(System.IO.File.Exists(formatXML))
                {
                    using(StreamReader objReader = new StreamReader(formatXML))
                    {
                        formatStr = objReader.ReadToEnd();
                    }

                }
                else
                {
                    throw new Exception("ERROR-Not exists filePath : " + formatXML);
                }
            }
            else
            {
                formatStr = formatXML;
            }
            if(!string.IsNullOrEmpty(formatStr))
            {
                // The Parameter constructor receives the raw XML text, and the same importType is
                // passed on to the Parameter overload.
                Parameter fileFormatParameter = new Parameter(formatStr);
                resultDataSet = ImportFile(fileFormatParameter, importType);
            }
            else
            {
                throw new Exception("ERROR-Empty xml.");
            }
            return resultDataSet;
        }
        /// <summary>
        /// Import file.
        /// </summary>
        /// <param name="fileFormatParameter">Xml format</param>
        /// <param name="importType">Import type,bcp,bulkinsert,externalbcp</param>
        /// <returns>Dataset</returns>
        public static DataSet ImportFile(Parameter fileFormatParameter, string importType = "bulkinsert")
        {
            DataSet resultDataSet = CreateOutputDataSet();
            // The value is lowercased and trimmed, so " BCP " selects the bcp loader. Any other
            // text, including "bulkinsert" or a misspelling, falls to the bulk insert loader. A
            // null importType throws a NullReferenceException here.
            switch(importType.ToLower().Trim())
            {
                case "bcp":
                    resultDataSet = ImportFileUseBCP(fileFormatParameter);
                    break;

                case "externalbcp":
                    resultDataSet = ImportFileUseExternalBCP(fileFormatParameter);
                    break;
                default: 
                    resultDataSet = ImportFileUseBulkInsert(fileFormatParameter);
                    break;
            }

            return resultDataSet;
        }

        /// <summary>
        /// Import file use bcp command.
        /// </summary>
        /// <param name="fileFormatParameter">Xml format</param>
        /// <returns>Dataset</returns>
        private static DataSet ImportFileUseBCP(Parameter fileFormatParameter)
        {
            DataSet resultDataSet = CreateOutputDataSet();
            String formatFilePath = String.Empty;
            String sqlcmd = String.Empty;

            // BeforeImport must run before the command is built, because the command targets the
            // table it prepares and may write into the error folder it creates.
            BeforeImport(fileFormatParameter);

            formatFilePath = SqlResourceHelper.GenerateFormatFile(fileFormatParameter);

         
            // Template arguments are as follows. {0} is the database-qualified table and {1} the
            // source file. {2} is the field delimiter, and {3} is "-F 2" to start at the second
            // row when the first holds column names, otherwise a space. {4} is the -e error file,
            // named from the table plus a "yyyy-MM-dd HH:mm:ss.fff" timestamp with its colons
            // removed. {5} is -f with the format file, present only when a path was generated. {6}
            // is the maximum error count. {7} is -b with the batch size, present only when a size
            // is set.
            sqlcmd = String.Format(SqlResourceHelper.SQLScript,
                                            fileFormatParameter.GetTableNameWithDBAndSchema(),
                                            fileFormatParameter.SourceFileFullName,
                                            fileFormatParameter.GetDelimiterFromDifferentFileEncoding(),
                                            fileFormatParameter.UseFirstRowAsColumnName ? "-F 2" : " ",
                                            fileFormatParameter.UseErrorFolder ? " -e \"" + fileFormatParameter.ErrorFolderPath + "\\" + fileFormatParameter.GetTableNameWithDBAndSchema() + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff").Replace(":", string.Empty) + "_Error.txt\"" : string.Empty,
                                            string.IsNullOrEmpty(formatFilePath) ? string.Empty : " -f " + formatFilePath,
                                            fileFormatParameter.BulkInsertMaxErrors,
                                            string.IsNullOrEmpty(fileFormatParameter.BulkInsertBatchSize) ? string.Empty : " -b " + fileFormatParameter.BulkInsertBatchSize + " ");
            // Set before Import, so a failing import still leaves the attempted command readable.
            CurrentSQL = sqlcmd;
            resultDataSet = SqlResourceHelper.Import(SqlResourceHelper.GetConnectionString(fileFormatParameter), sqlcmd);

            // Deletion only happens after Import returns. If Import throws, the format file stays
            // on disk. A deletion failure is rethrown carrying only the original message.
            try
            {
                if(fileFormatParameter.DeleteFormatFile)
                {
                    if(System.IO.File.Exists(formatFilePath))
                    {
                        System.IO.File.Delete(formatFilePath);
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("ERROR-In delete format file: " + e.Message);
            }

            return resultDataSet;
        }

        /// <summary>
        /// Import file use bulk insert command.
        /// </summary>
        /// <param name="fileFormatParameter">Xml format</param>
        /// <returns>Dataset</returns>
        private static DataSet ImportFileUseBulkInsert(Parameter fileFormatParameter)
        {
            DataSet resultDataSet = CreateOutputDataSet();

            String formatFilePath = String.Empty;
            String sqlcmd = String.Empty;
            DateTime startTime;
            object res;
            DateTime endTime;
            double amount;


            BeforeImport(fileFormatParameter);

            formatFilePath = SqlResourceHelper.GenerateFormatFile(fileFormatParameter);

            // Here {2} is either a FORMATFILE clause or a FIELDTERMINATOR/ROWTERMINATOR pair,
            // where the row terminator is read from the source file. Each form ends in ", " so the
            // template can append the next option. {4} is the first data row, "2" or "1". {6}
            // begins with " , " so ERRORFILE follows the previous option. {7} is the data file
            // type chosen from the file encoding.
            sqlcmd = String.Format(SqlResourceHelper.BulkInsertScript,
                                      fileFormatParameter.GetTableNameWithDBAndSchema(),
                                      fileFormatParameter.SourceFileFullName,
                                      fileFormatParameter.UseBulkInsertFormatFile ? " FORMATFILE = '" + formatFilePath + "', " : " FIELDTERMINATOR = '" + fileFormatParameter.GetDelimiterFromDifferentFileEncoding() + "',  ROWTERMINATOR ='" + fileFormatParameter.GetRowDelimiter(fileFormatParameter.SourceFileFullName) + "', ",
                                      string.IsNullOrEmpty(fileFormatParameter.BulkInsertBatchSize) ? string.Empty : " BATCHSIZE = " + fileFormatParameter.BulkInsertBatchSize + ", ",
                                      fileFormatParameter.UseFirstRowAsColumnName ? "2" : "1",
                                      fileFormatParameter.BulkInsertMaxErrors,
                                      fileFormatParameter.UseErrorFolder ? " , ERRORFILE = '" + fileFormatParameter.ErrorFolderPath + "\\" + fileFormatParameter.GetTableNameWithDBAndSchema() + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff").Replace(":", string.Empty) + "_Error.txt'" : string.Empty,
                                      fileFormatParameter.GetDataFileTypeFromDifferentFileEncoding()
                                      );

            // Recorded before execution so the statement is still available if ExecuteScalar
            // throws.
            CurrentSQL = sqlcmd;
            startTime = DateTime.Now;
            res = SqlResourceHelper.ExecuteScalar(SqlResourceHelper.GetConnectionString(fileFormatParameter), sqlcmd);
            endTime = DateTime.Now;
            amount = 0;
            if(!Double.TryParse(res.ToString(), out amount))
            {
                amount = 0.00;
            }

            //Detail amount and time.
            DataRow dr = resultDataSet.Tables[0].NewRow();
            // The row carries the raw scalar text, so a scalar of 1500 gives "1500 Records Been
            // Loaded".
            dr["output"] = res.ToString() + " Records Been Loaded";
            resultDataSet.Tables[0].Rows.Add(dr);

            try
            {
                // Same cleanup as the bcp loader. It runs only when DeleteFormatFile is set and
                // only after the statement has succeeded.
                if(fileFormatParameter.DeleteFormatFile)
                {
                    if(System.IO.File.Exists(formatFilePath))
                    {
                        System.IO.File.Delete(formatFilePath);
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("ERROR-in delete format file: " + e.Message);
            }

            return resultDataSet;
        }



        /// <summary>
        /// Import file use external bcp command.
        /// </summary>
        /// <param name="fileFormatParameter">Xml format</param>
        /// <returns>Dataset</returns>
        private static DataSet ImportFileUseExternalBCP(Parameter fileFormatParameter)
        {
            DataSet resultDataSet = CreateOutputDataSet();
            DataTable resultDataTable = resultDataSet.Tables[0];
            String formatFilePath = String.Empty;
            // bcp.exe and bcp.rll are both searched for in the application base directory and one
            // level of subdirectories, but no deeper.
            DirectoryInfo currentdir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

            string bcpexe = string.Empty;
            string bcprll = string.Empty;
            Process p = new Process();

            FileInfo[] files = currentdir.GetFiles();
            foreach(FileInfo file in files)
            {
                if(file.Name.Equals("bcp.exe", StringComparison.CurrentCultureIgnoreCase))
                {
                    bcpexe = currentdir.FullName + "\\bcp.exe";
                }
                if(file.Name.Equals("bcp.rll", StringComparison.CurrentCultureIgnoreCase))
                {
                    bcprll = currentdir.FullName + "\\bcp.rll";
                }
            }

            DirectoryInfo[] dirs = currentdir.GetDirectories();
            // Later matches overwrite earlier ones, so a copy in a subdirectory wins over the base
            // directory. Among subdirectories, the last one enumerated wins, and the .exe and .rll
            // may end up coming from different folders.
            foreach(DirectoryInfo subdir in dirs)
            {
                files = subdir.GetFiles();
                for(int i = 0; i < files.Length; i++)
                {
                    if(files[i].Name.Equals("bcp.exe", StringComparison.CurrentCultureIgnoreCase))
                    {
                        bcpexe = subdir.FullName + "\\bcp.exe";
                    }
                    if(files[i].Name.Equals("bcp.rll", StringComparison.CurrentCultureIgnoreCase))
                    {
                        bcprll = subdir.FullName + "\\bcp.rll";
                    }
                }
            }
            // This check runs before BeforeImport, so a missing tool fails before any table is
            // created or truncated.
            if(string.IsNullOrEmpty(bcpexe) || string.IsNullOrEmpty(bcprll))
            {
                throw new Exception("ERROR-Can't find bcp.exe and bcp.rll. ");
            }

            BeforeImport(fileFormatParameter);

            formatFilePath = SqlResourceHelper.GenerateFormatFile(fileFormatParameter);

            // The SQLCommand template adds the destination server as {4}. That shifts the
            // remaining arguments: the error file becomes {5}, the format file {6}, max errors {7}
            // and batch size {8}, compared with the internal bcp template.
            string sqlcmd = string.Format(SqlResourceHelper.SQLCommand,
                                            fileFormatParameter.GetTableNameWithDBAndSchema(),
                                            fileFormatParameter.SourceFileFullName,
                                            fileFormatParameter.GetDelimiterFromDifferentFileEncoding(),
                                            fileFormatParameter.UseFirstRowAsColumnName ? "-F 2" : " ",
                                             fileFormatParameter.DestinationServer,
                                            fileFormatParameter.UseErrorFolder ? " -e \"" + fileFormatParameter.ErrorFolderPath + "\\" + fileFormatParameter.GetTableNameWithDBAndSchema() + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff").Replace(":", string.Empty) + "_Error.txt\"" : string.Empty,
                                            string.IsNullOrEmpty(formatFilePath) ? string.Empty : " -f " + formatFilePath,
                                            fileFormatParameter.BulkInsertMaxErrors,
                                            string.IsNullOrEmpty(fileFormatParameter.BulkInsertBatchSize) ? string.Empty : " -b " + fileFormatParameter.BulkInsertBatchSize + " ");

            CurrentSQL = sqlcmd;
            if(!string.IsNullOrEmpty(bcpexe) && !string.IsNullOrEmpty(bcprll))
            {
                p.StartInfo.FileName = bcpexe;
                // UseShellExecute must be false for RedirectStandardOutput to work. The command
                // text is passed as the process arguments.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.Arguments = sqlcmd;
                p.Start();

                string line;
                // Standard output is read to its end before WaitForExit, so a full output pipe
                // cannot block the child while this thread waits. Each line becomes one "output"
                // row. Standard error is not redirected and is not captured.
                while((line = p.StandardOutput.ReadLine()) != null)
                {

                    DataRow dr1 = resultDataTable.NewRow();
                    dr1["output"] = line;

                    resultDataTable.Rows.Add(dr1);
                }

                // Waiting after the stream closes ensures the process has finished before Close
                // releases its resources.
                p.WaitForExit();

                p.Close();
            }
         
            // Unlike the other two loaders, this one ignores any failure while deleting the format
            // file, so the captured output is returned either way.
            try
            {
                if(fileFormatParameter.DeleteFormatFile)
                {
                    if(System.IO.File.Exists(formatFilePath))
                    {
                        System.IO.File.Delete(formatFilePath);
                    }
                }
            }
            catch(Exception)
            {
            }
            return resultDataSet;
        }
    }
}
