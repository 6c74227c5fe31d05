using System;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using System.IO;

namespace Microsoft.File.Adapter
{
    /// <summary>
    /// Description: Create a client that able to help developer read or write the excel
    /// </summary>
    public class ExcelClient
    {
        #region Properties and Variables
        /// <summary>
        /// Container for the data source file name
        /// </summary>
        private string _SourceFileName;
        /// <summary>
        /// Adapter for Excel connection
        /// </summary>
        private OleDbDataAdapter _AdapterForExcel;
        /// <summary>
        /// Connection to excel
        /// </summary>
        private OleDbConnection _ConnectionToExcel;

        private string _ReturnMessage = "";
        /// <summary>
        /// Container for containing the return message
        /// </summary>
        public string CurrentMessage
        {
            // Holds the outcome of the most recent call only. Each method overwrites it, except
            // closeConnection and getExcelSheets.
            get { return _ReturnMessage; }
        }

        public string FileName {
            get { return _SourceFileName; }
            // Changing FileName affects only the next openConnection call. An already open
            // connection keeps its file.
            set { _SourceFileName = value; }
        }
        #endregion

        /// <summary>
        /// Give the developer flexibility to open or close the connection
        /// </summary>
        public ExcelClient(string sourceFileName)
        {
            this._SourceFileName = sourceFileName;
        }

        /// <summary>
        /// Open the connection to excel
        /// </summary>
        /// <param name="HDR"> True = No Return Heading</param>
        /// <returns> True = Success</returns>
        public Boolean openConnection(Boolean HDR)
        {
            try
            {
                // HDR=Yes makes the first row the column names and excludes it from the data.
                // HDR=No returns every row, with the provider naming the columns.
                if (HDR)
                {
                    // The path is concatenated unescaped into the connection string, so a ";" in
                    // the file name changes how the string is parsed.
                    _ConnectionToExcel = 
                        new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + _SourceFileName + 
                                                           ";Extended Properties=\"Excel 12.0;HDR=Yes\"");
                }
                else
                {
                    _ConnectionToExcel = 
                        new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + _SourceFileName + 
                                                           ";Extended Properties=\"Excel 12.0;HDR=No\"");
                }
                _ConnectionToExcel.Open();
                _ReturnMessage = "SUCCESS-Connection to Open Source";
            }
            catch (Exception r)
            {
                //Container for recording the error
                _ReturnMessage = "ERROR-come from ExcelClient.cs openConnection method"+ r.Message;
                // On failure the caller gets false, and CurrentMessage carries the provider's
                // error text.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Close the connection for the Excel
        /// </summary>
        /// <returns> True = Success</returns>
        public Boolean closeConnection()
        {
            try
            {
                // This throws NullReferenceException when openConnection was never called, which
                // is reported as false.
                _ConnectionToExcel.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For reading entire sheet and return records in DataTable
        /// </summary>
        /// <param name="sheetName">Sheet Name</param>
        /// <returns>DataTable</returns>
        public DataTable readEntireSheet(string sheetName)
        {
            try
            { 
                DataTable _Data = new DataTable();
                // Any "]" in the sheet name is removed so the name cannot close the bracketed
                // table reference early, and a null name becomes an empty one. The "$" suffix
                // addresses the worksheet itself rather than a named range.
                OleDbCommand selectCommand = new OleDbCommand("select * from [" + (sheetName ?? "").Replace("]", "") + "$]");
                selectCommand.Connection = _ConnectionToExcel;
                // The adapter is kept in a field and is replaced on every read.
                _AdapterForExcel = new OleDbDataAdapter();
                _AdapterForExcel.SelectCommand = selectCommand;
                // Fill opens a closed connection for the read and closes it again, but an unopened
                // null connection throws. The result is null on any error, not an empty table.
                _AdapterForExcel.Fill(_Data);
                _ReturnMessage = _Data.Rows.Count + " Records Been Loaded";
                return _Data;
            }
            catch (Exception w)
            {
                _ReturnMessage = "ERROR-come from ExcelClient.cs " + w.Message;
                return null;
            }
        }

        /// <summary>
        /// Allows developer to customized the query
        /// </summary>
        public DataTable readSpecificSheet(string query)
        {
            try
            {
                DataTable _Data = new DataTable();
                OleDbCommand selectCommand = new OleDbCommand(query);
                selectCommand.Connection = _ConnectionToExcel;
                _AdapterForExcel = new OleDbDataAdapter();
                _AdapterForExcel.SelectCommand = selectCommand;
                _AdapterForExcel.Fill(_Data);
                _ReturnMessage = _Data.Rows.Count + " Records Been Loaded";
                return _Data;
            }
            catch (Exception r)
            {
                // On failure the message includes the stack trace, the query text and the full
                // connection string. The connection string is left empty if openConnection
                // was never called.
                _ReturnMessage = "ERROR-come from ExcelClient.cs readSpecificSheet " + Environment.NewLine + r.Message 
                                 + Environment.NewLine + r.StackTrace + Environment.NewLine + r.InnerException
                                 + Environment.NewLine + r.Source + Environment.NewLine + query 
                                 + Environment.NewLine + (_ConnectionToExcel == null ? "" : _ConnectionToExcel.ConnectionString)
                                 + Environment.NewLine;
                return null;
            }
        }

        /// <summary>
        /// This class we want to use update or insert values in the 
        /// excel shed, so we uses ExecuteNonQuery
        /// </summary>
        /// <returns>Number of rows affected, 0 on error</returns>
        public int readSheetRecords(string query)
        {
            try
            {
                OleDbCommand selectCommand = new OleDbCommand(query);
                selectCommand.Connection = _ConnectionToExcel;
                selectCommand.CommandText = query;
                // An exception and zero affected rows both return 0. Check CurrentMessage to tell
                // them apart.
                int rowsAffected = selectCommand.ExecuteNonQuery();
                _ReturnMessage = rowsAffected.ToString() +" Rows affected ";
                return rowsAffected;
            }
            catch (Exception v)
            {
                _ReturnMessage = "ERROR-come from ExcelClient.cs " + v.Message;
                return 0;
            }

        }

        /// <summary>
        /// Return the worksheet name in the excel
        /// </summary>
        /// <param name="filePath">Excel file location</param>
        /// <returns>String []</returns>
        public string[] getExcelSheets(string filePath)
        {
            string[] _ExcelSheetName = null;
            // This opens its own connection from filePath with IMEX=1, independent of
            // _SourceFileName and of whether openConnection was called. Failures are not caught,
            // so exceptions reach the caller.
            string connString = "Provider=Microsoft.ACE.OLEDB.12.0;;" +
                "Data Source=" + filePath + ";" +
                "Extended Properties='Excel 12.0;HDR=YES;IMEX=1'";

            OleDbConnection conn = new OleDbConnection(connString);
            conn.Open();

            DataTable dt = conn.GetOleDbSchemaTable
                (OleDbSchemaGuid.Tables, null);

            _ExcelSheetName = new string[dt.Rows.Count];

            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                // Names come back exactly as the provider reports them, usually with the "$"
                // suffix and sometimes quoted. They are not in a form readEntireSheet accepts
                // directly, because it appends its own "$".
                _ExcelSheetName[i] = row["Table_Name"].ToString();
                i++;
            }

            // Close is skipped if anything above throws, so the connection then stays open.
            conn.Close();
            return _ExcelSheetName;
        }

       
    }
}
