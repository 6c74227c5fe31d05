/*
 * Imports one data file into a database when called as a SQL CLR scalar function. The XML argument
 * is pre-escaped and turned into a Parameter, and the file may first be staged into a work folder
 * before it is loaded. Excel files are read query by query through ExcelClient into a DataSet that
 * SqlResourceHelper writes out; every other type goes through FileClient's bulk insert. On success
 * the file can be copied or moved to an archive folder, on failure moved to an error folder, and a
 * log is rewritten next to the work folder. All calls share one lazily created instance and static
 * result fields under a single lock.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Server;

namespace Microsoft.File.Adapter
{
    /// <summary>
    /// Operation Excute Control.
    /// </summary>
    public class ClientControl
    {
        /// <summary>
        /// Static, so shared by every caller; ImportFileToDatabase clears it per run, and
        /// ImportFile sets it to FileClient's SQL text on the bulk-insert path and in its error
        /// handler.
        /// </summary>
        public static string ResultDetail = string.Empty; 
        /// <summary>
        /// Accumulates per-row or per-query messages during a run and ends as the text returned to
        /// SQL Server, prefixed with the processed file name.
        /// </summary>
        public static string ExcutionResult = string.Empty;
        /// <summary>
        /// Written in ImportFile's finally block and echoed into the log file.
        /// </summary>
        public static string ExcutionTime = string.Empty;
        /// <summary>
        /// Set at the end of ImportFile: the final result text on success, or " ERROR-" plus the
        /// exception message on failure.
        /// </summary>
        public string ReturnMessage
        {
            get { return _ReturnMessage; }
        }
      
        /// <summary>
        /// Guards both the lazy creation of the shared instance and each whole import; Monitor
        /// locks are reentrant, so GetInstance can take it again while ImportFileToDatabase already
        /// holds it.
        /// </summary>
        private static readonly object _lock = new object();

        private string _importXml = string.Empty;
        private Parameter _parameter = null;
        /// <summary>
        /// Kept as a field so the error handler can close the Excel connection when reading fails
        /// partway.
        /// </summary>
        private ExcelClient _excelClient = null;

        /// <summary>
        /// These paths are computed by SetPath from the source file name and the configured
        /// folders, and they stay on the shared instance between runs.
        /// </summary>
        private string _processFilePath = string.Empty;
        private string _originalFilePath = string.Empty;
        private string _archiveFilePath = string.Empty;
        private string _errorFilePath = string.Empty;
      
        private string _processFolderPath = string.Empty;
        private string _originalFolderPath = string.Empty;
        private string _archiveFolderPath = string.Empty;
        private string _errorFolderPath = string.Empty;
        private string _ReturnMessage = "";

        #region Singleton

        /// <summary>
        /// The one instance used by ImportFileToDatabase; its fields carry over from one import to
        /// the next.
        /// </summary>
        private static ClientControl instance;

        /// <summary>
        /// Stores the XML, but GetInstance builds the shared instance with the parameterless
        /// constructor instead, and ImportFile takes its XML as an argument.
        /// </summary>
        public ClientControl(string importXml)
        {
            _importXml = importXml;
        }

        //Singleton
        private ClientControl()
        {

        }
        //Singleton
        public static ClientControl GetInstance()
        {
            // Double-checked creation: the outer test skips the lock once the instance exists, and
            // the inner test keeps two threads that both saw null from creating two instances.
            if(instance == null)
            {
                lock(_lock)
                {
                    if(instance == null)
                        instance = new ClientControl();
                }
            }
            return instance;
        }
        #endregion

        /// <summary>
        /// SQl Import File Start.
        /// </summary>
        /// <returns></returns>
        [Microsoft.SqlServer.Server.SqlFunction
                       (DataAccess = Microsoft.SqlServer.Server.DataAccessKind.Read,
                        SystemDataAccess = Microsoft.SqlServer.Server.SystemDataAccessKind.Read)]
        public static string ImportFileToDatabase(string xmlstring)
        {
            // The whole import runs under the lock because every run overwrites the static result
            // fields and the shared instance's paths.
            lock(_lock)
            {
            try
            {
                ExcutionResult = string.Empty;
                ResultDetail=string.Empty;

                ClientControl cc = ClientControl.GetInstance();
                cc.ImportFile(xmlstring);
                // ImportFile's Boolean result is ignored; on failure ExcutionResult already holds
                // the file name followed by " ERROR-" and the message, so the caller reads success
                // and failure from the same text.
                return ExcutionResult;
            }
            catch(Exception ex)
            {
                // Reached only when an exception escapes ImportFile, for example from its error
                // handler or log writing; the message is appended to whatever result text was
                // built so far.
                return ExcutionResult +Environment.NewLine + ex.Message;
            }
            }
        }

        /// <summary>
        /// Process import file.
        /// </summary>
        /// <returns></returns>
        private Boolean ImportFile(string xmlstring)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                ExcutionResult = string.Empty;
                // ReplaceSpecValue must run before parsing so that < and > inside the sheet
                // specification do not break the XML; the Excel branch turns the braces back into
                // angle brackets.
                _parameter = new Parameter(ReplaceSpecValue(xmlstring));
                // Initializer may copy or move the source into the work folder and repoint
                // SourceFileFullName at it, so every reader below opens the staged file.
                Initializer();
                // Only xlsx and xls reach the Excel branch; every other type, listed or not, takes
                // the bulk insert path because default shares the first case group.
                switch(_parameter.FileType.ToLower())
                {
                    case "csv":
                    case "txt":
                    case "dat":
                    default:
                        // The first column of each row of the first returned table becomes one
                        // line of the result text.
                        DataSet dd = FileClient.ImportFile(_parameter, "bulkinsert");
                        ResultDetail = "BulkInsertSQL:"+ Environment.NewLine + FileClient.CurrentSQL;
                        if(dd != null && dd.Tables.Count > 0)
                        {
                            foreach(DataRow dr in dd.Tables[0].Rows)
                            {
                                ExcutionResult = ExcutionResult + " " + dr[0].ToString()+Environment.NewLine;
                            }
                        }; break;
                    case "xlsx":
                    case "xls":
                        DataSet ConEx = new DataSet();
                        DataTable myDataTable = null;
                        _excelClient = new ExcelClient(_parameter.SourceFileFullName);
                        if(_excelClient.openConnection(_parameter.UseFirstRowAsColumnName))
                        {
                            // The setting is a comma-separated list; each entry becomes one query
                            // and, when a table comes back, one DataTable in ConEx.
                            string[] SheetName = _parameter.ExcelSheetNameWithArea.Split(',');
                            for(int i = 0; i < SheetName.Length; i++)
                            {
                                if(SheetName[i].Trim() != "")
                                {
                                    // An entry with a $ but no select is a sheet or range
                                    // reference, such as "[Sheet1$A1:D2000]", and gets select *
                                    // from prepended.
                                    if(SheetName[i].Contains('$') && !SheetName[i].ToLower().Contains("select"))
                                    {
                                        string sql = SheetName[i];
                                        // 1000000 is replaced by a record count: for
                                        // "[Sheet1$A1:D1000000]" the text before the first $ plus
                                        // "]" gives "select * from [Sheet1]", its record count N
                                        // is read, and the range becomes "[Sheet1$A1:DN]".
                                        if(sql.Contains("1000000"))
                                        {
                                            int recordCount = _excelClient.readSheetRecords("select * from " + sql.Split('$')[0] + "]");
                                            myDataTable = _excelClient.readSpecificSheet("select * from " + SheetName[i].Replace("{", "<").Replace("}", ">").Replace("1000000", recordCount.ToString()));
                                        }
                                        else
                                            myDataTable = _excelClient.readSpecificSheet("select * from " + SheetName[i].Replace("{", "<").Replace("}", ">")); //eg. a$c$1:d$2000
                                        ExcutionResult = ExcutionResult + " " + _excelClient.CurrentMessage;
                                    }
                                    else
                                    {
                                        // An entry with no $ is taken as a bare sheet name, even
                                        // if it contains select; square brackets are stripped
                                        // before select * from is prepended.
                                        if(!SheetName[i].Contains('$')) //eg. a
                                        {
                                            myDataTable = _excelClient.readSpecificSheet("select * from " + SheetName[i].Replace("[", "").Replace("]", "").Replace("{", "<").Replace("}", ">"));
                                            ExcutionResult = ExcutionResult + " " + _excelClient.CurrentMessage;

                                        }
                                        else
                                        {
                                            // A full query with a sheet reference is used as
                                            // given, except that != becomes <> and braces become
                                            // angle brackets; its count query is the text up to
                                            // the first $ closed with ], e.g. "select * from
                                            // [Sheet1]".
                                            if(SheetName[i].ToLower().Contains("select"))//eg.select * from a
                                            {
                                                string sql = SheetName[i];
                                                if(sql.Contains("1000000"))
                                                {
                                                    int recordCount = _excelClient.readSheetRecords(sql.Split('$')[0] + "]");
                                                    myDataTable = _excelClient.readSpecificSheet(SheetName[i].Replace("!=", "<>").Replace("{", "<").Replace("}", ">").Replace("1000000", recordCount.ToString()));
                                                }
                                                else
                                                    myDataTable = _excelClient.readSpecificSheet(SheetName[i].Replace("!=", "<>").Replace("{", "<").Replace("}", ">"));
                                                ExcutionResult = ExcutionResult + " " + _excelClient.CurrentMessage;
                                            }
                                        }
                                    }
                                }
                                //If ws does't exist get first ws to import
                                else
                                {
                                    // A blank entry, which includes an empty setting since ""
                                    // splits into one blank entry, reads the first sheet returned
                                    // by getExcelSheets.
                                    String[] sheetname = _excelClient.getExcelSheets(_parameter.SourceFileFullName);
                                    if(sheetname != null)
                                    {
                                        myDataTable = _excelClient.readSpecificSheet("select * from [" + sheetname[0] + "]");
                                        ExcutionResult = ExcutionResult + " " + _excelClient.CurrentMessage;
                                    }
                                }
                                if(myDataTable != null)
                                {
                                    ConEx.Tables.Add(myDataTable);
                                }
                            }
                            // The connection is closed once every entry has been read and before
                            // anything is written.
                            _excelClient.closeConnection();
                            // When the destination table is recreated, a non-empty ColumnNameList
                            // selects the variant with explicit column definitions; otherwise the
                            // DataSet is bulk-copied into the existing table.
                            if(Convert.ToBoolean(_parameter.RecreateDestinationTable))
                            {
                                if(_parameter.ColumnNameList != "")
                                { SqlResourceHelper.InsertDataToDBWithColumnDefine(ConEx, _parameter); }
                                else
                                { SqlResourceHelper.InsertDataToDB(ConEx, _parameter); }
                            }
                            else
                            {
                                SqlResourceHelper.BulkCopyDataToDB(ConEx, _parameter); //Import excel into stage DB
                            }
                        }
                        else
                        {
                            // If the connection cannot be opened, only ExcelClient's message is
                            // kept and nothing is imported, yet the run continues to archiving and
                            // returns true.
                            ExcutionResult = " " + _excelClient.CurrentMessage;
                        }
                        break;
                }



                if(Convert.ToBoolean(_parameter.UseArchiveFolder))
                {
                    //Archive file

                    if(System.IO.File.Exists(_archiveFilePath)) System.IO.File.Delete(_archiveFilePath);

                    // With a work folder the staged file is archived, otherwise the original
                    // source; any archive file of the same name is deleted first because File.Move
                    // fails when the destination exists.
                    if(_parameter.UseWorkFolder)
                    {

                        if(_parameter.CopyOrMove.ToLower() == "copy")
                        {
                            Operate.Copy(_processFilePath, _archiveFilePath);
                        }
                        else { Operate.Move(_processFilePath, _archiveFilePath); }
                    }
                    else
                    {
                        if(_parameter.CopyOrMove.ToLower() == "copy")
                        {
                            Operate.Copy(_parameter.SourceFileFullName, _archiveFilePath);
                        }
                        else { Operate.Move(_parameter.SourceFileFullName, _archiveFilePath); }
                    }
                }

                // The file name is placed ahead of the collected messages so it leads the returned
                // text.
                ExcutionResult = "Process file name : " + _parameter.SourceFileName + Environment.NewLine + ExcutionResult;
                _ReturnMessage = ExcutionResult;
                return true;
            }
            catch(Exception ex)
            {
                // Only the Excel path sets this field, but it persists on the shared instance, so
                // it may also be set from an earlier run.
                if(_excelClient != null)
                {
                    _excelClient.closeConnection();
                }
                // The error-folder move has its own try so a failure there is caught here and does
                // not escape the outer handler; an existing error file is deleted first, as for
                // the archive.
                try
                {
                    //move file to error folder
                    if(_parameter.UseErrorFolder)
                    {
                        if(System.IO.File.Exists(_errorFilePath)) System.IO.File.Delete(_errorFilePath);

                        if(_parameter.UseWorkFolder)
                        {
                            Operate.Move(_processFilePath, _errorFilePath);
                        }
                        else
                        {
                            Operate.Move(_parameter.SourceFileFullName, _errorFilePath);
                        }
                    }
                }
                catch(Exception ex1)
                {
                    _ReturnMessage = " ERROR-" + ex1.Message + Environment.NewLine;
                }

                _ReturnMessage = " ERROR-" + ex.Message;
                // Rebuilt from the file name and error alone, so messages gathered before the
                // failure are not in the returned text.
                ExcutionResult = "Process file name : " + _parameter.SourceFileName + Environment.NewLine + _ReturnMessage;
                ResultDetail = "BulkInsertSQL:" + Environment.NewLine + FileClient.CurrentSQL;
                return false;
            }
            finally
            {
                sw.Stop();
                ExcutionTime = "0";
                ExcutionTime = sw.Elapsed.Seconds.ToString();
                //Write log into log file
                if(_parameter != null && _parameter.UseWorkFolder && !string.IsNullOrEmpty(_processFolderPath))
                {
                    // GetDirectoryName of the work folder gives its parent, so a work folder
                    // "D:\Stage\Work" puts the log at "D:\Stage\MsFileAdapterLog.txt".
                    string logFilePath = Path.Combine(Path.GetDirectoryName(_processFolderPath), "MsFileAdapterLog.txt");
                    // LogHelper appends, so deleting first leaves only the most recent run in the
                    // log.
                    if(System.IO.File.Exists(logFilePath)) System.IO.File.Delete(logFilePath);

                    LogHelper.WriteLogDetails(logFilePath, "******************************************************");
                    LogHelper.WriteLogDetails(logFilePath, "log start time    : " + DateTime.Now);
                    LogHelper.WriteLogDetails(logFilePath, "process file path : " + _parameter.SourceFileFullName);
                    LogHelper.WriteLogDetails(logFilePath, "process file name : " + _parameter.SourceFileName);
                    LogHelper.WriteLogDetails(logFilePath, "stage database    : " + _parameter.DestinationDB);
                    LogHelper.WriteLogDetails(logFilePath, "execution time    : " + ExcutionTime + "Seconds");
                    LogHelper.WriteLogDetails(logFilePath, "details           : " + ExcutionResult);
                    LogHelper.WriteLogDetails(logFilePath, "log end time      : " + DateTime.Now);
                    LogHelper.WriteLogDetails(logFilePath, "******************************************************");
                }
            }

        }

        /// <summary>
        /// Import Init.
        /// </summary>
        private void Initializer()
        {
            // Paths and folders are computed only when WorkFolderPath is set; otherwise path
            // values from an earlier run on the shared instance remain.
            if(_parameter.WorkFolderPath != null)
            {
                SetPath();
                if(_parameter.UseWorkFolder)
                {
                    Operate.CreateDirectory(_processFolderPath);
                }
                if(_parameter.UseArchiveFolder)
                {
                    Operate.CreateDirectory(_archiveFolderPath);
                }
                if(_parameter.UseErrorFolder)
                {
                    Operate.CreateDirectory(_errorFolderPath);
                }
                // For text types the format-file folder is ensured, falling back to the
                // application base directory when the setting is blank.
                if(_parameter.UseBulkInsertFormatFile)
                {
                    switch(_parameter.FileType.ToLower())
                    {
                        case "csv":
                        case "txt":
                        case "dat":
                            if(String.IsNullOrEmpty(_parameter.BulkInsertFormatFileFolder.Trim()))
                            {
                                Operate.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory);
                            }
                            else
                            {
                                Operate.CreateDirectory(_parameter.BulkInsertFormatFileFolder);
                            }; break;
                    }
                }
            }
            // Must follow SetPath because _processFilePath has to point into the work folder;
            // after a move the source location is empty, which is why archive and error steps use
            // the staged path.
            if(_parameter.UseWorkFolder)
            {
                if(_parameter.CopyOrMove.ToLower() == "copy")
                {
                    Operate.Copy(_parameter.SourceFileFullName, _processFilePath);
                }
                else
                {
                    Operate.Move(_parameter.SourceFileFullName, _processFilePath);
                }

                _parameter.SourceFileFullName = _processFilePath;
            }

        }

        /// <summary>
        /// Set Import Path.
        /// </summary>
        private void SetPath()
        {
            //With file process type of work folder
            string fileNameWithExtension = _parameter.SourceFileName;
            _originalFolderPath = _parameter.SourceFilePath;
            _processFolderPath = _parameter.WorkFolderPath;
            _archiveFolderPath = _parameter.ArchiveFolderPath;
            _errorFolderPath = _parameter.ErrorFolderPath;
            _originalFilePath = _parameter.SourceFileFullName;
            // The local timestamp goes before the last dot with colons removed, so "data.csv"
            // becomes "data_yyyy-MM-dd HHmmss.fff.csv"; a name without a dot gets the stamp at the
            // end.
            if(_parameter.TimestampPostFix)
            {
                if(fileNameWithExtension.LastIndexOf('.') > -1 && (fileNameWithExtension.Length > fileNameWithExtension.LastIndexOf('.')))
                {
                    fileNameWithExtension = fileNameWithExtension.Substring(0, fileNameWithExtension.LastIndexOf('.'))
                                        + "_" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff").Replace(":", string.Empty)
                                        + fileNameWithExtension.Substring(fileNameWithExtension.LastIndexOf('.'), fileNameWithExtension.Length - fileNameWithExtension.LastIndexOf('.'));
                }
                else
                {
                    fileNameWithExtension = fileNameWithExtension + "_" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff").Replace(":", string.Empty);
                }
            }

            _processFilePath = Path.Combine(_processFolderPath, fileNameWithExtension);
            _archiveFilePath = Path.Combine(_archiveFolderPath, fileNameWithExtension);
            // The error path keeps the plain source name, with no timestamp.
            _errorFilePath = Path.Combine(_errorFolderPath, _parameter.SourceFileName);
        }

        /// <summary>
        ///  Replace  File Name."<" symbolic And ">" symbolic conversion ."{" and "}" symbolic.
        /// </summary>
        /// <param name="xmlstring"> Charge character</param>
        /// <returns>the return value of conversion</returns>

        private string ReplaceSpecValue(string xmlstring)
        {
            string result = string.Empty;
            try
            {
                string strStartWith = "T_ExcelSheetNameWithArea";
                string strEndWith = "/>";
                // If the marker is missing, IndexOf returns -1 and Remove throws, so the catch
                // returns the XML prefixed with ERROR-, and Parameter then receives that text.
                int start = xmlstring.IndexOf(strStartWith);
                string outputresult = xmlstring.Remove(0, start);
                int end = outputresult.IndexOf(strEndWith);
                // The span runs from the attribute name up to, but not including, the next "/>",
                // so a value like where a<1 becomes where a{1 while the element's own closing
                // stays intact.
                string mystr = outputresult.Substring(0, end);
                string temp = mystr;
                mystr = mystr.Replace("<", "{").Replace(">", "}");
                // Replace acts on every occurrence of the span in the whole string.
                result = xmlstring.Replace(temp, mystr);
                return result;

            }
            catch(Exception)
            {
                return "ERROR-" + xmlstring;
            }
        }
    }
}
