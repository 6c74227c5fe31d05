/*
 * Holds import settings parsed from an XML string whose ImportFileFormat/Formats children carry
 * Name and Value attributes: the source file, work, archive and error folders, destination server,
 * database, schema and table, bulk insert, merge and login options. The constructor copies each
 * recognised entry into a property or a raw string field, and computed properties turn those raw
 * strings into booleans, trimmed folder paths, nvarchar lengths and file-name parts on every read.
 * A second group of methods inspects the source file itself: GetFileEncoding reads its byte order
 * mark, and that result shapes the delimiter, row delimiter and data file type strings.
 * GetDelimiter and GetCSVDelimiter parse one line character by character into a Delimiters table
 * of seq, columnName and delimiter rows, which GetCSVColumns, GetCSVDelimiter() and
 * IndexColumnNameList build on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;

namespace Microsoft.File.Adapter
{
	/// <summary>
	/// Built only through the XML constructor; most properties have private setters, so after
	/// construction only the source file properties and WorkFileName can be changed, and derived
	/// values such as SourceFileName follow SourceFileFullName.
	/// </summary>
	public class Parameter
	{
		#region Variable
		/// <summary>
		/// Element names of the expected XML shape ImportFileFormat/Formats, and the attribute
		/// names read from each child of Formats; Required is read only by GetPropertyRequired.
		/// </summary>
		private static readonly string tImportFileFormat = "ImportFileFormat";
		private static readonly string tFormats = "Formats";
		private static readonly string tName = "Name";
		private static readonly string tValue = "Value";
		private static readonly string tRequired = "Required";

		/// <summary>
		/// Each T_ constant is a Name attribute value the constructor recognises, compared after
		/// trimming and ignoring case; the private string fields next to them keep the raw Value
		/// text, which the matching property interprets on every read.
		/// </summary>
		private static readonly string tSourceFileFullName = "T_SourceFileFullName";
		private static readonly string tFileType = "T_FileType";
		private static readonly string tExcelSheetNameWithArea = "T_ExcelSheetNameWithArea";

		private static readonly string tUseWorkFolder = "T_UseWorkFolder";
		private static readonly string tWorkFolderPath = "T_WorkFolderPath";
		private string sourceFilePath = null;
		private string sourceFileName = null;
		private string useWorkFolder = null;
		private string workFolderPath = null;

		private static readonly string tCopyOrMove = "T_CopyOrMove";

		private static readonly string tTimestampPostFix = "T_TimestampPostFix";
		private string timestampPostFix = null;

		private static readonly string tUseFirstRowAsColumnName = "T_UseFirstRowAsColumnName";
		private static readonly string tFileDelimiter = "T_FlatFileDelimiter";

		private static readonly string tUseArchiveFolder = "T_UseArchiveFolder";
		private static readonly string tArchiveFolderPath = "T_ArchiveFolderPath";
		private string useArchiveFolder = null;
		private string archiveFolderPath = null;

		private static readonly string tUseErrorFolder = "T_UseErrorFolder";
		private static readonly string tErrorFolderPath = "T_ErrorFolderPath";
		private string useErrorFolder = null;
		private string errorFolderPath = null;

		private static readonly string tDestinationServer = "T_DestinationServer";
		private static readonly string tDestinationDB = "T_DestinationDB";
		private static readonly string tDestinationTableSchema = "T_DestinationTableSchema";
		private static readonly string tDestinationTable = "T_DestinationTable";
		private string destinationTableSchema = null;

		private static readonly string tRecreateDestinationTable = "T_RecreateDestinationTable";
		private static readonly string tTruncateTable = "T_TruncateTable";
		private static readonly string tColumnNameList = "T_ColumnNameList";
		private static readonly string tBulkInsertBatchSize = "T_BulkInsertBatchSize";
		private static readonly string tBulkInsertMaxErrors = "T_BulkInsertMaxErrors";
		private string useFirstRowAsColumnName = null;
		private string recreateDestinationTable = null;
		private string truncateTable = null;
		private string bulkInsertMaxErrors = null;

		/// <summary>
		/// CSVStartColumnName names the row written when a quote is met outside quotes while seq is
		/// still 1, as for a line starting with a quote; CSVEndColumnName names the final row,
		/// whose delimiter is CRLF, when no field text is pending at the end of the line.
		/// </summary>
		public static string CSVEndColumnName { get { return "$$$CSVEndColumn"; } }
		public static string CSVStartColumnName { get { return "$$$CSVStartColumn"; } }

		private static readonly string tSQLServerAuthentication = "T_SQLServerAuthentication";
		private static readonly string tUser = "T_User";
		private static readonly string tPassword = "T_Password";

		private static readonly string tMergeKey = "T_MergeKey";
		private static readonly string tMergeColumns = "T_MergeColumns";

		private static readonly string tDeleteFormatFile = "T_DeleteFormatFile";
		private static readonly string tBulkInsertFormatFileFolder = "T_BulkInsertFormatFileFolder";
		private static readonly string tUseBulkInsertFormatFile = "T_UseBulkInsertFormatFile";
		private static readonly string tColumnSchemaNvarcharLength = "T_ColumnSchemaNvarcharLength";
		private static readonly string tIndexColumnNameList = "T_IndexColumnNameList";
		private static readonly string tIndexColumnNvarcharLength = "T_IndexColumnNvarcharLength";
		private string deleteFormatFile = null;
		private string useBulkInsertFormatFile = null;

		private string bulkInsertFormatFileFolder = null;
		private string columnSchemaNvarcharLength = null;
		private string indexColumnNameList = null;
		private string indexColumnNvarcharLength = null;
		#endregion

		#region Property
		/// <summary>
		/// Both are set from the T_SourceFileFullName entry; SourceFileFullName has a public setter
		/// and drives SourceFilePath, SourceFileName, the extension and every file read below.
		/// </summary>
		public string OriginalSourceFileFullName { get; set; }
		public string SourceFileFullName { get; set; }
		/// <summary>
		/// The getter recomputes from SourceFileFullName on every read, returning everything before
		/// the last backslash, e.g. C:\in\data.csv gives C:\in; with no backslash it returns the
		/// full name, and null stays null.
		/// </summary>
		public string SourceFilePath
		{
			get
			{
				sourceFilePath = SourceFileFullName;
				if (!string.IsNullOrEmpty(SourceFileFullName) && SourceFileFullName.LastIndexOf("\\") > -1)
				{
					sourceFilePath = SourceFileFullName.Substring(0, SourceFileFullName.LastIndexOf("\\"));
				}
				return sourceFilePath;
			}
			set { sourceFilePath = value; }
		}
		/// <summary>
		/// Recomputed from SourceFileFullName on each read as the text after the last backslash,
		/// e.g. C:\in\data.csv gives data.csv; a name ending in a backslash gives an empty string
		/// and a name with no backslash is returned whole.
		/// </summary>
		public string SourceFileName
		{
			get
			{
				sourceFileName = SourceFileFullName;
				if (!string.IsNullOrEmpty(SourceFileFullName) && SourceFileFullName.LastIndexOf("\\") > -1 && SourceFileFullName.LastIndexOf("\\") < sourceFileName.Length)
				{
					sourceFileName = SourceFileFullName.Substring(SourceFileFullName.LastIndexOf("\\") + 1, sourceFileName.Length - SourceFileFullName.LastIndexOf("\\") - 1);
				}
				return sourceFileName;
			}
			set { sourceFileName = value; }
		}
		/// <summary>
		/// Text after the last dot of SourceFileName, so data.tar.gz gives gz; a name with no dot
		/// or ending in a dot gives an empty string, never null.
		/// </summary>
		public string SourceFileNameExtension {
			get
			{
				string sfnEx = string.Empty;
				if (!string.IsNullOrEmpty(SourceFileName) && SourceFileName.LastIndexOf('.') > -1
					&& SourceFileName.Length > SourceFileName.LastIndexOf('.') + 1)
				{
					sfnEx = SourceFileName.Substring(SourceFileName.LastIndexOf(".") + 1, SourceFileName.Length - SourceFileName.LastIndexOf(".") - 1);
				}
				return sfnEx;
			}
		}
		public string FileType { get; private set; }
		public string ExcelSheetNameWithArea { get; private set; }
		
		/// <summary>
		/// Like most boolean settings read from raw text, this is true only when the stored value
		/// equals true ignoring case; a missing entry, yes or 1 all give false.
		/// </summary>
		public bool UseWorkFolder { get { if (string.IsNullOrEmpty(useWorkFolder) || !useWorkFolder.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		/// <summary>
		/// Returns the configured folder with one trailing backslash removed, e.g. D:\work\ gives
		/// D:\work; null, empty or whitespace-only text gives an empty string, and other text is
		/// returned untrimmed. ArchiveFolderPath, ErrorFolderPath and BulkInsertFormatFileFolder
		/// apply the same rule.
		/// </summary>
		public string WorkFolderPath { get { return (!string.IsNullOrEmpty(workFolderPath) && workFolderPath.Trim().Length > 0) ? 
				(workFolderPath.LastIndexOf("\\") == workFolderPath.Length - 1 ? workFolderPath.Substring(0, workFolderPath.LastIndexOf("\\")) : workFolderPath)
				: string.Empty; }  private set { workFolderPath = value; } }
		/// <summary>
		/// Set to SourceFileName by the constructor; it has a public setter, so it can differ from
		/// the source name afterwards.
		/// </summary>
		public string WorkFileName { get; set; }
		public string CopyOrMove { get; private set; }
		
		public bool TimestampPostFix
		{ get { if (string.IsNullOrEmpty(timestampPostFix) || !timestampPostFix.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase)) { return false; } else { return true; } } }
		public bool UseFirstRowAsColumnName
		{ get { if (string.IsNullOrEmpty(useFirstRowAsColumnName) || !useFirstRowAsColumnName.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase)) { return false; } else { return true; } } }
		/// <summary>
		/// Holds the configured delimiter after the constructor turns the escape texts for CR, tab,
		/// LF and NUL into real characters; when null or empty, GetDelimiter infers one from the
		/// file instead.
		/// </summary>
		public string FileDelimiter { get; private set; }
		
		public bool UseErrorFolder { get { if (string.IsNullOrEmpty(useErrorFolder) || !useErrorFolder.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		public bool UseArchiveFolder { get { if (string.IsNullOrEmpty(useArchiveFolder) || !useArchiveFolder.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		public string ArchiveFolderPath { get { return (!string.IsNullOrEmpty(archiveFolderPath) && archiveFolderPath.Trim().Length > 0) ?
				(archiveFolderPath.LastIndexOf("\\") == archiveFolderPath.Length - 1 ? archiveFolderPath.Substring(0, archiveFolderPath.LastIndexOf("\\")) : archiveFolderPath)
				: string.Empty; }  private set { archiveFolderPath = value; } }
		public string ErrorFolderPath { get { return (!string.IsNullOrEmpty(errorFolderPath) && errorFolderPath.Trim().Length > 0) ?
				(errorFolderPath.LastIndexOf("\\") == errorFolderPath.Length - 1 ? errorFolderPath.Substring(0, errorFolderPath.LastIndexOf("\\")) : errorFolderPath)
				: string.Empty; }  private set { errorFolderPath = value; } }

		public string DestinationServer { get; private set; }
		public string DestinationDB { get; private set; }
		/// <summary>
		/// The setter maps null or empty to dbo, but it runs only when a T_DestinationTableSchema
		/// entry exists; without that entry the getter returns null.
		/// </summary>
		public string DestinationTableSchema { get { return destinationTableSchema; }
			private set { destinationTableSchema = (string.IsNullOrEmpty(value)) ? "dbo" : value; } }
		public string DestinationTable { get; private set; }
		
		public bool RecreateDestinationTable { get { if (string.IsNullOrEmpty(recreateDestinationTable) || !recreateDestinationTable.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		public bool TruncateTable { get { if (string.IsNullOrEmpty(truncateTable) || !truncateTable.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		public string ColumnNameList { get; private set; }
		public string BulkInsertBatchSize { get; private set; }
		/// <summary>
		/// Returns 0 as text when no value or an empty value was configured; any other text is
		/// passed through unparsed.
		/// </summary>
		public string BulkInsertMaxErrors
		{
			get { string bme = "0"; if (!string.IsNullOrEmpty(bulkInsertMaxErrors)) { bme = bulkInsertMaxErrors; } return bme; }
			private set { bulkInsertMaxErrors = value; }
		}
		
		public string SQLServerAuthentication { get; private set; }
		public string User { get; private set; }
		public string Password { get; private set; }

		public string MergeKey { get; private set; }
		public string MergeColumns { get; private set; }

		public string BulkInsertFormatFileFolder { get { return (!string.IsNullOrEmpty(bulkInsertFormatFileFolder) && bulkInsertFormatFileFolder.Trim().Length > 0) ?
				(bulkInsertFormatFileFolder.LastIndexOf("\\") == bulkInsertFormatFileFolder.Length - 1 ? bulkInsertFormatFileFolder.Substring(0, bulkInsertFormatFileFolder.LastIndexOf("\\")) : bulkInsertFormatFileFolder)
				: string.Empty; }  private set { bulkInsertFormatFileFolder = value; } }
		public bool DeleteFormatFile { get { if (string.IsNullOrEmpty(deleteFormatFile) || !deleteFormatFile.ToLower().Equals("true", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		/// <summary>
		/// Unlike the other flags this one is false only when missing, empty or equal to false
		/// ignoring case; any other text, such as yes or 1, makes it true.
		/// </summary>
		public bool UseBulkInsertFormatFile { get { if (string.IsNullOrEmpty(useBulkInsertFormatFile) || useBulkInsertFormatFile.ToLower().Equals("false", StringComparison.CurrentCultureIgnoreCase))
							{ return false; } else { return true; } } }
		/// <summary>
		/// Gives the configured length as text when it parses to an integer from 1 to 4000, the
		/// largest explicit nvarchar length SQL Server accepts, and MAX otherwise; e.g. 255 gives
		/// 255, while 8000, 0 or abc give MAX. IndexColumnNvarcharLength uses the same rule.
		/// </summary>
		public string ColumnSchemaNvarcharLength {
			get {
				int csnl = 0; string csnls = "MAX";
				if (!string.IsNullOrEmpty(columnSchemaNvarcharLength) && int.TryParse(columnSchemaNvarcharLength, out csnl))
				{ if (csnl >= 1 && csnl <= 4000) { csnls = csnl.ToString(); } }
				return csnls;
			}
		}
		/// <summary>
		/// Builds a fresh table on every read: brackets become double quotes, tabs become spaces
		/// and line breaks are removed, then the text is parsed with a double quote as border and a
		/// comma as separator. For [Id],[Name] the parse gives seq 1 start marker, 2 Id, 3 Name and
		/// 4 end marker; removing the markers leaves Id and Name with seq 2 and 3, not renumbered.
		/// </summary>
		public DataTable IndexColumnNameList
		{
			get
			{
				DataTable list = GenerateCSVFormatTable();
				string cvs = "";
				if (!string.IsNullOrEmpty(indexColumnNameList))
				{
					cvs = indexColumnNameList.Trim().Replace("[", "\"").Replace("]", "\"").Replace("\t", " ").Replace("\r", string.Empty).Replace("\n", string.Empty);
				}
				if (!string.IsNullOrEmpty(cvs))
				{
					GetDelimiter(list, cvs, false, 1, string.Empty, string.Empty, "\"", ",");
				}
				// The filter removes only the marker rows; an unquoted list such as Id,Name
				// produces no start marker and ends with Name as the CRLF row, so nothing is
				// removed.
				DataRow[] rows = list.Select(" columnName = '" + Microsoft.File.Adapter.Parameter.CSVStartColumnName + "' or "
					+ " columnName = '" + Microsoft.File.Adapter.Parameter.CSVEndColumnName + "'  ");
				for (int i = 0; i < rows.Length; i++)
				{
					list.Rows.Remove(rows[i]);
				}
				return list;
			}
		}
		public string IndexColumnNvarcharLength
		{
			get
			{
				int icnl = 0; string icnls = "MAX";
				if (!string.IsNullOrEmpty(indexColumnNvarcharLength) && int.TryParse(indexColumnNvarcharLength, out icnl))
				{ if (icnl >= 1 && icnl <= 4000) { icnls = icnl.ToString(); } }
				return icnls;
			}
		}
		#endregion

		#region Method
		#region Constructor
		/// <summary>
		/// Expects root ImportFileFormat with a Formats child and reads only the children of the
		/// first Formats element; each child must carry Name and Value attributes, otherwise
		/// reading them throws, as does a comment node, whose Attributes is null. Any exception,
		/// including malformed XML or a missing Formats element, is rethrown as a plain Exception
		/// carrying only the original message.
		/// </summary>
		public Parameter(string xml)
		{
			try
			{
				XmlDocument xd = new XmlDocument();
				// With no resolver, external resources referenced by the XML are not resolved
				// while it loads.
				xd.XmlResolver = null;
				xd.LoadXml(xml);
				XmlNodeList xnl = xd.SelectNodes(tImportFileFormat + "/" + tFormats);

				foreach (XmlNode xn in xnl.Item(0).ChildNodes)
				{
					// Names are trimmed and matched ignoring case while values are kept as
					// written; when a name repeats, the later child overwrites the earlier value
					// because every test runs for every node.
					string xnName = xn.Attributes[tName].Value.Trim();
					string xnValue = xn.Attributes[tValue].Value;
					if (xnName.Equals(tSourceFileFullName, StringComparison.CurrentCultureIgnoreCase))
					{
						OriginalSourceFileFullName = xnValue;
						SourceFileFullName = xnValue;
					}
					if (xnName.Equals(tFileType, StringComparison.CurrentCultureIgnoreCase))
					{
						FileType = xnValue;
					}
					if (xnName.Equals(tExcelSheetNameWithArea, StringComparison.CurrentCultureIgnoreCase))
					{
						ExcelSheetNameWithArea = xnValue;
					}
					if (xnName.Equals(tUseWorkFolder, StringComparison.CurrentCultureIgnoreCase))
					{
						useWorkFolder = xnValue;
					}
					if (xnName.Equals(tWorkFolderPath, StringComparison.CurrentCultureIgnoreCase))
					{
						WorkFolderPath = xnValue;
					}
					if (xnName.Equals(tCopyOrMove, StringComparison.CurrentCultureIgnoreCase))
					{
						CopyOrMove = xnValue;
					}
					if (xnName.Equals(tTimestampPostFix, StringComparison.CurrentCultureIgnoreCase))
					{
						timestampPostFix = xnValue;
					}
					if (xnName.Equals(tUseFirstRowAsColumnName, StringComparison.CurrentCultureIgnoreCase))
					{
						useFirstRowAsColumnName = xnValue;
					}
					if (xnName.Equals(tFileDelimiter, StringComparison.CurrentCultureIgnoreCase))
					{//\t
						// Turns the two-character escape texts into real characters, so a
						// configured backslash followed by t becomes a tab; other text such as |
						// is kept as is.
						FileDelimiter = xnValue.Replace("\\r", "\r").Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\0", "\0");
					}
					if (xnName.Equals(tUseArchiveFolder, StringComparison.CurrentCultureIgnoreCase))
					{
						useArchiveFolder = xnValue;
					}
					if (xnName.Equals(tArchiveFolderPath, StringComparison.CurrentCultureIgnoreCase))
					{
						ArchiveFolderPath = xnValue;
					}
					if (xnName.Equals(tUseErrorFolder, StringComparison.CurrentCultureIgnoreCase))
					{
						useErrorFolder = xnValue;
					}
					if (xnName.Equals(tErrorFolderPath, StringComparison.CurrentCultureIgnoreCase))
					{
						ErrorFolderPath = xnValue;
					}
					if (xnName.Equals(tDestinationServer, StringComparison.CurrentCultureIgnoreCase))
					{
						DestinationServer = xnValue;
					}
					if (xnName.Equals(tDestinationDB, StringComparison.CurrentCultureIgnoreCase))
					{
						DestinationDB = xnValue;
					}
					if (xnName.Equals(tDestinationTableSchema, StringComparison.CurrentCultureIgnoreCase))
					{
						DestinationTableSchema = xnValue;
					}
					if (xnName.Equals(tDestinationTable, StringComparison.CurrentCultureIgnoreCase))
					{
						DestinationTable = xnValue;
					}
					if (xnName.Equals(tRecreateDestinationTable, StringComparison.CurrentCultureIgnoreCase))
					{
						recreateDestinationTable = xnValue;
					}
					if (xnName.Equals(tTruncateTable, StringComparison.CurrentCultureIgnoreCase))
					{
						truncateTable = xnValue;
					}
					if (xnName.Equals(tColumnNameList, StringComparison.CurrentCultureIgnoreCase))
					{
						ColumnNameList = xnValue;
					}
					if (xnName.Equals(tBulkInsertBatchSize, StringComparison.CurrentCultureIgnoreCase))
					{
						BulkInsertBatchSize = xnValue;
					}
					if (xnName.Equals(tBulkInsertMaxErrors, StringComparison.CurrentCultureIgnoreCase))
					{
						bulkInsertMaxErrors = xnValue;
					}
					if (xnName.Equals(tSQLServerAuthentication, StringComparison.CurrentCultureIgnoreCase))
					{
						SQLServerAuthentication = xnValue;
					}
					if (xnName.Equals(tUser, StringComparison.CurrentCultureIgnoreCase))
					{
						User = xnValue;
					}
					if (xnName.Equals(tPassword, StringComparison.CurrentCultureIgnoreCase))
					{
						Password = xnValue;
					}
					if (xnName.Equals(tMergeKey, StringComparison.CurrentCultureIgnoreCase))
					{
						MergeKey = xnValue;
					}
					if (xnName.Equals(tMergeColumns, StringComparison.CurrentCultureIgnoreCase))
					{
						MergeColumns = xnValue;
					}
					if (xnName.Equals(tDeleteFormatFile, StringComparison.CurrentCultureIgnoreCase))
					{
						deleteFormatFile = xnValue;
					}
					if (xnName.Equals(tUseBulkInsertFormatFile, StringComparison.CurrentCultureIgnoreCase))
					{
						useBulkInsertFormatFile = xnValue;
					}
					if (xnName.Equals(tBulkInsertFormatFileFolder, StringComparison.CurrentCultureIgnoreCase))
					{
						bulkInsertFormatFileFolder = xnValue;
					}
					if (xnName.Equals(tColumnSchemaNvarcharLength, StringComparison.CurrentCultureIgnoreCase))
					{
						columnSchemaNvarcharLength = xnValue;
					}
					if (xnName.Equals(tIndexColumnNameList, StringComparison.CurrentCultureIgnoreCase))
					{
						indexColumnNameList = xnValue;
					}
					if (xnName.Equals(tIndexColumnNvarcharLength, StringComparison.CurrentCultureIgnoreCase))
					{
						indexColumnNvarcharLength = xnValue;
					}
					// Both assignments run once per child, so WorkFileName ends as the file name
					// of the last SourceFileFullName seen, and SQLServerAuthentication becomes
					// Windows on the first pass unless already set, while a later
					// T_SQLServerAuthentication entry still replaces it. With no children in
					// Formats neither line runs and both stay null.
					WorkFileName = SourceFileName;
					if (SQLServerAuthentication == null) { SQLServerAuthentication = "Windows"; }
				}
			}
			catch (Exception ex)
			{
				throw new Exception("ERROR in parse XML format String: " + ex.Message);
			}
		}
		#endregion

		#region fun
		/// <summary>
		/// Joins the parts with dots and no bracket quoting, e.g. Stage, dbo and Orders give
		/// Stage.dbo.Orders; a null part becomes empty text, so a missing schema entry gives
		/// Stage..Orders.
		/// </summary>
		public string GetTableNameWithDBAndSchema()
		{
			return this.DestinationDB + "." + this.DestinationTableSchema + "." + this.DestinationTable;
		}
		/// <summary>
		/// Same joining without the database, e.g. dbo.Orders, or .Orders when no schema entry was
		/// configured.
		/// </summary>
		public string GetTableNameWithSchema()
		{
			return this.DestinationTableSchema + "." + this.DestinationTable;
		}
		public System.Text.Encoding GetFileEncoding()
		{
			return GetFileEncoding(this.SourceFileFullName);
		}
		/// <summary>
		/// Returns ASCII when the file does not exist, cannot seek, or starts with no recognised
		/// mark; the methods below compare the result with Encoding.Unicode to detect UTF-16 files.
		/// </summary>
		public static System.Text.Encoding GetFileEncoding(string filePath)
		{
			System.Text.Encoding encoding = System.Text.Encoding.ASCII;
			if(System.IO.File.Exists(filePath))
			{
				// The file is opened read-only and shared for reading, so it can be inspected
				// while other readers hold it open.
				using (FileStream FS = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					if (FS.CanSeek)
					{
						byte[] bom = new byte[4];
						FS.Read(bom, 0, 4);
						// A UTF-8 byte order mark gives Encoding.UTF8, the other marks below make the
						// method return Encoding.Unicode, and anything else gives ASCII. A file
						// shorter than four bytes leaves the rest of the buffer at zero.
						if (bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
						{
							encoding = System.Text.Encoding.UTF8;
						}
						else if (bom[0] == 0xFF && bom[1] == 0xFE ||
							bom[0] == 0xFE && bom[1] == 0xFF ||
							bom[0] == 0 && bom[1] == 0 && bom[2] == 0xFE && bom[3] == 0xFF)
						{
							encoding = System.Text.Encoding.Unicode;
						}
						else
						{
							encoding = System.Text.Encoding.ASCII;
						}
						FS.Seek(0, SeekOrigin.Begin);
					}
					else
					{
						encoding = System.Text.Encoding.ASCII;
					}
				}
			}
			return encoding;
		}
		/// <summary>
		/// For UTF-16 files the delimiter is encoded as UTF-16 little-endian bytes and decoded back
		/// with Encoding.Default, so every character is followed by a NUL, which the escapes then
		/// write as backslash 0; e.g. a comma becomes the three characters comma, backslash, 0, and
		/// a tab becomes backslash t backslash 0. For other encodings the delimiter is returned
		/// unchanged.
		/// </summary>
		public string GetDelimiterFromDifferentFileEncoding()
		{
			string del = this.GetDelimiter();
			if (System.Text.Encoding.Unicode == this.GetFileEncoding())
			{
				del = new string(System.Text.Encoding.Default.GetChars(System.Text.Encoding.Unicode.GetBytes(del.ToCharArray())))
					.Replace("\"", "\\\"").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\0", "\\0");
			}
			return del;
		}
		/// <summary>
		/// Gives widechar only when the source file has a UTF-16 mark; UTF-8 with a mark, ASCII and
		/// files without a mark all give char.
		/// </summary>
		public string GetDataFileTypeFromDifferentFileEncoding()
		{
			string fileTpye = "char";
			if (System.Text.Encoding.Unicode == this.GetFileEncoding())
			{
				fileTpye = "widechar";
			}
			return fileTpye;
		}
		/// <summary>
		/// A configured delimiter wins; otherwise the most frequent character run in the source
		/// file's first line is used.
		/// </summary>
		public string GetDelimiter()
		{
			return !string.IsNullOrEmpty(FileDelimiter) ? FileDelimiter : GetDelimiter(SourceFileFullName, true);
		}
		/// <summary>
		/// Parses one line with a double quote as border and a comma as separator: the first line,
		/// or the second when UseFirstRowAsColumnName is set and the file has one. Peek returns -1
		/// at the end of the stream, so an empty file leaves the line empty and the table gets no
		/// rows; a missing file also gives an empty table.
		/// </summary>
		public DataTable GetCSVDelimiter()
		{
			DataTable csvFormat = GenerateCSVFormatTable();
			if (System.IO.File.Exists(SourceFileFullName))
			{
				using (StreamReader sr = new StreamReader(SourceFileFullName))
				{
					string line = string.Empty;
					if (sr.Peek() > 0)
					{
						line = sr.ReadLine();//Column Name
					}
					if (UseFirstRowAsColumnName && sr.Peek() > 0)
					{
						line = sr.ReadLine();//First data row
					}
					GetCSVDelimiter(csvFormat, line, false, 1, string.Empty, string.Empty);
				}
			}
			return csvFormat;
		}
		/// <summary>
		/// Parses the header line and the first data line separately, then gives each data row the
		/// column name of the header row with the same seq, compared as text. For Id,Name over
		/// 1,Bob the result is seq 1 Id with a comma delimiter and seq 2 Name with CRLF; it keeps
		/// the data line's delimiters, and a file with only a header line returns an empty table.
		/// </summary>
		public DataTable GetCSVColumns()
		{
			DataTable csvFormat = GenerateCSVFormatTable();
			DataTable tempFormat = GenerateCSVFormatTable();
			if (System.IO.File.Exists(SourceFileFullName))
			{
				using (StreamReader sr = new StreamReader(SourceFileFullName))
				{
					string line0 = string.Empty;
					string line = string.Empty;
					if (sr.Peek() > 0)
						line0 = sr.ReadLine();// Column Name
					GetCSVDelimiter(csvFormat, line0, false, 1, string.Empty, string.Empty);
					if (sr.Peek() > 0)
						line = sr.ReadLine();// First data row
					GetCSVDelimiter(tempFormat, line, false, 1, string.Empty, string.Empty);
					foreach (DataRow tempRow in tempFormat.Rows)
					{
						foreach (DataRow newRow in csvFormat.Rows)
						{
							if (tempRow["seq"].ToString().Equals(newRow["seq"].ToString()))
							{
								tempRow["columnName"] = newRow["columnName"];
							}
						}
					}
					csvFormat = tempFormat;
				}
			}
			return csvFormat;
		}
		/// <summary>
		/// All three columns are created without a type, so they hold strings; seq values are
		/// stored as text, which is why callers compare seq through ToString and filter with quoted
		/// strings.
		/// </summary>
		public DataTable GenerateCSVFormatTable()
		{
			DataTable columnDelimiter = new DataTable("Delimiters");
			DataColumn col_1 = new DataColumn("seq");
			DataColumn col_2 = new DataColumn("columnName");
			DataColumn col_3 = new DataColumn("delimiter");
			columnDelimiter.Columns.Add(col_1);
			columnDelimiter.Columns.Add(col_2);
			columnDelimiter.Columns.Add(col_3);
			return columnDelimiter;
		}
		/// <summary>
		/// Consumes one character per call and recurses on the rest, so the call depth equals the
		/// line length. State: isQuoteContent is true inside a quoted field, columnName collects
		/// field text, delimiter collects the text between fields (closing quote, separator,
		/// following spaces, opening quote), and seq numbers the next row. Each written row pairs a
		/// field with the delimiter text that follows it.
		/// </summary>
		public static void GetDelimiter(DataTable results, string remainString, bool isQuoteContent, int seq, string columnName, string delimiter, string borderFlag, string separator)
		{
			string borderString = borderFlag;
			string delimiterString = separator;
			string currentString = string.Empty;
			// End of input: a pending delimiter without a line feed is written as its own row
			// first, then a final row with delimiter CRLF is added, named by the pending field or
			// the end marker. With nothing pending no row is added, so an empty line yields an
			// empty table.
			if (string.IsNullOrEmpty(remainString))
			{
				if (!string.IsNullOrEmpty(delimiter) || !string.IsNullOrEmpty(columnName))
				{
					if (!string.IsNullOrEmpty(delimiter) && delimiter.IndexOf("\n") < 0)
					{
						DataRow newRowWithDelimiter = results.NewRow();
						newRowWithDelimiter["seq"] = seq;
						newRowWithDelimiter["columnName"] = columnName;
						newRowWithDelimiter["delimiter"] = delimiter;
						results.Rows.Add(newRowWithDelimiter);
						columnName = string.Empty;
						seq++;
					}
					DataRow newRow = results.NewRow();
					newRow["seq"] = seq;
					newRow["columnName"] = string.IsNullOrEmpty(columnName) ? Microsoft.File.Adapter.Parameter.CSVEndColumnName : columnName;
					newRow["delimiter"] = "\r\n";
					results.Rows.Add(newRow);
				}
				return;
			}
			else
			{
				currentString = remainString.Substring(0, 1);
				if (remainString.Length > 1)
				{
					remainString = remainString.Substring(1, remainString.Length - 1);
				}
				else
				{ remainString = string.Empty; }

				// Inside quotes a doubled border character adds one border character to the field,
				// e.g. a""b inside quotes gives a"b; a single border character closes the quote
				// and starts the delimiter with it.
				if (isQuoteContent)
				{
					if (currentString.Equals(borderString))
					{
						if (!string.IsNullOrEmpty(remainString) && (remainString.IndexOf(borderString) == 0))
						{ // two quotes
							if (remainString.Length > 1)
							{
								remainString = remainString.Substring(1, remainString.Length - 1);
							}
							else
							{ remainString = string.Empty; }
							columnName = columnName + currentString;
						}
						else
						{ // end quotes
							isQuoteContent = false;
							delimiter = currentString;
						}
					}
					else
					{
						columnName = columnName + currentString;
					}
				}
				else
				{
					// Outside quotes a border character ends the pending delimiter: it is added
					// and a row is written, named with the start marker while seq is 1. Trace of
					// "a","b": the first quote writes seq 1 start marker, a closes with delimiter
					// "," and is written as seq 2, and the end writes seq 3 b with a quote
					// delimiter plus seq 4 end marker with CRLF.
					if (currentString.Equals(borderString))
					{
						delimiter = delimiter + currentString;
						if (!string.IsNullOrEmpty(delimiter))
						{
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = (seq == 1) ? Microsoft.File.Adapter.Parameter.CSVStartColumnName : columnName;
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = string.Empty;
							delimiter = string.Empty;
						}
						if (string.IsNullOrEmpty(columnName))
						{ // start quotes
							isQuoteContent = true;
						}
					}
					else if (currentString.Equals(delimiterString))
					{
						if (delimiter.IndexOf(delimiterString) > -1)
						{// two delimiters
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = "NoName_" + seq.ToString();
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = string.Empty;
							delimiter = string.Empty;
						}
						delimiter = delimiter + currentString;
					}
					else if (string.IsNullOrEmpty(currentString.Trim())) // white spaces
					{
						if (delimiter.IndexOf(delimiterString) > -1)
						{
							delimiter = delimiter + currentString;
						}
						else
						{
							columnName = columnName + currentString;
						}
					}
					else
					{// other chars
						if (delimiter.IndexOf(delimiterString) > -1)
						{
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = columnName;
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = currentString;
							delimiter = string.Empty;
						}
						else
						{
							columnName = columnName + currentString;
						}
					}
				}
				GetDelimiter(results, remainString, isQuoteContent, seq, columnName, delimiter, borderFlag, separator);
			}
		}
		/// <summary>
		/// Same rules as the recursive GetDelimiter with a double quote as border and a comma as
		/// separator, but each pass of the while loop consumes one character instead of recursing,
		/// and the method leaves only through the end-of-input return.
		/// </summary>
		public static void GetCSVDelimiter(DataTable results, string remainString, bool isQuoteContent, int seq, string columnName, string delimiter)
		{
			string borderString = "\"";
			string delimiterString = ",";
			string currentString = string.Empty;
			while (true)
			{
			if (string.IsNullOrEmpty(remainString))
			{
				if (!string.IsNullOrEmpty(delimiter) || !string.IsNullOrEmpty(columnName))
				{
					if (!string.IsNullOrEmpty(delimiter) && delimiter.IndexOf("\n") < 0)
					{
						DataRow newRowWithDelimiter = results.NewRow();
						newRowWithDelimiter["seq"] = seq;
						newRowWithDelimiter["columnName"] = columnName;
						newRowWithDelimiter["delimiter"] = delimiter;
						results.Rows.Add(newRowWithDelimiter);
						columnName = string.Empty;
						seq++;
					}
					DataRow newRow = results.NewRow();
					newRow["seq"] = seq;
					newRow["columnName"] = string.IsNullOrEmpty(columnName) ? Microsoft.File.Adapter.Parameter.CSVEndColumnName : columnName;
					newRow["delimiter"] = "\r\n";
					results.Rows.Add(newRow);
				}
				return;
			}
			else
			{
				currentString = remainString.Substring(0, 1);
				if (remainString.Length > 1)
				{
					remainString = remainString.Substring(1, remainString.Length - 1);
				}
				else
				{ remainString = string.Empty; }

				if (isQuoteContent)
				{	if (currentString.Equals(borderString))
					{
						if (!string.IsNullOrEmpty(remainString) && (remainString.IndexOf(borderString) == 0))
						{ // two quotes
							if (remainString.Length > 1)
							{
								remainString = remainString.Substring(1, remainString.Length - 1);
							}
							else
							{ remainString = string.Empty; }
							columnName = columnName + currentString;
						}
						else
						{ // end quotes
							isQuoteContent = false;
							delimiter = currentString;
						}
					}
					else
					{
						columnName = columnName + currentString;
					}
				}
				else
				{
					if (currentString.Equals(borderString))
					{
						delimiter = delimiter + currentString;
						if (!string.IsNullOrEmpty(delimiter))
						{
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = (seq == 1) ? Microsoft.File.Adapter.Parameter.CSVStartColumnName : columnName;
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = string.Empty;
							delimiter = string.Empty;
						}
						if (string.IsNullOrEmpty(columnName))
						{ // start quotes
							isQuoteContent = true;
						}
					}
					else if (currentString.Equals(delimiterString))
					{
						if (delimiter.IndexOf(delimiterString) > -1)
						{// two delimiters
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = "NoName_" + seq.ToString();
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = string.Empty;
							delimiter = string.Empty;
						}
						delimiter = delimiter + currentString;
					}
					else if (string.IsNullOrEmpty(currentString.Trim())) // white spaces
					{
						if (delimiter.IndexOf(delimiterString) > -1)
						{
							delimiter = delimiter + currentString;
						}
						else
						{
							columnName = columnName + currentString;
						}
					}
					else
					{// other chars
						if (delimiter.IndexOf(delimiterString) > -1)
						{
							DataRow newRowWithDelimiter = results.NewRow();
							newRowWithDelimiter["seq"] = seq;
							newRowWithDelimiter["columnName"] = columnName;
							newRowWithDelimiter["delimiter"] = delimiter;
							results.Rows.Add(newRowWithDelimiter);
							seq++;
							columnName = currentString;
							delimiter = string.Empty;
						}
						else
						{
							columnName = columnName + currentString;
						}
					}
				}
			}
			}
		}
		/// <summary>
		/// Returns an escaped text form, the characters backslash n by default or backslash r
		/// backslash n, not the control characters themselves. It reads the first line, then
		/// decodes a 50-byte window as UTF-8 starting 10 bytes before the first line's character
		/// length and looks for CRLF before LF. A first line shorter than 10 characters makes the
		/// seek offset negative, and that exception, like any other here, keeps the default.
		/// </summary>
		public string GetRowDelimiter(string source)
		{
			string firstRow = string.Empty;
			string defaultDelimiterString = "\\n";
			string CRLFChar = "\r\n";
			string LFChar = "\n";
			try
			{
				if (System.IO.File.Exists(source))
				{
					using (StreamReader sr = new StreamReader(source))
					{						
						if (sr.Peek() > 0)
						{
							firstRow = sr.ReadLine();//Column Name
						}
					}
					try
					{
						byte[]  source_buffer = new byte[50];
						char[] target_buffer = new char[100];
						
						FileStream fs = new FileStream(source, FileMode.Open);
						fs.Seek((firstRow.Length-10), SeekOrigin.Begin);
						fs.Read(source_buffer, 0, 50);
						Decoder decoder = Encoding.UTF8.GetDecoder();
						decoder.GetChars(source_buffer, 0, source_buffer.Length, target_buffer, 0);
						fs.Close();
						string subString=new string(target_buffer);
						if (subString.IndexOf(CRLFChar) > -1)
						{
							defaultDelimiterString = "\\r\\n";
						}
						else if (subString.IndexOf(LFChar) > -1)
						{
							defaultDelimiterString = "\\n";
						}
					}
					catch
					{						
					}
				}
				// The Unicode test reads SourceFileFullName rather than the source argument; for a
				// UTF-16 file each escape gets backslash 0 appended, so backslash r backslash n
				// becomes backslash r backslash 0 backslash n backslash 0.
				if ((System.Text.Encoding.Unicode == this.GetFileEncoding()))
				{
						defaultDelimiterString = defaultDelimiterString.Replace("\\r", "\\r\\0").Replace("\\n", "\\n\\0");
				}
			}
			catch
			{
			}
			return defaultDelimiterString;
		}
		/// <summary>
		/// Guesses a delimiter from one line, or the first line of a file when isFilePath is true:
		/// the line is cut into runs of characters sharing a category, each distinct run text is
		/// counted, and the run with the highest count wins. For Id,Name,Amount the counted runs
		/// are the empty string, Id, comma twice and Name, so the comma wins; the last run, here
		/// Amount, is never counted. A missing file or empty line gives an empty string.
		/// </summary>
		public static string GetDelimiter(string source, bool isFilePath)
		{
			int counter = 0;
			string keyString = string.Empty;
			string valueString = string.Empty;
			if (isFilePath)
			{
				if (System.IO.File.Exists(source))
				{
					using (StreamReader sr = new StreamReader(source))
					{
						if (sr.Peek() > 0)
						{
							valueString = sr.ReadLine();//Column Name
						}
					}
				}
			}
			else
			{
				valueString = source;
			}
			char[] chars = valueString.ToCharArray();
			Dictionary<string, int> charResult = new Dictionary<string, int>();
			string lastCharCategory = "Unknown";
			string currentCharCategory = "Unknown";
			string sameCategoryString = string.Empty;
			foreach (char c in chars)
			{
				if (char.IsControl(c)) { currentCharCategory = "IsControl"; }
				else if (char.IsSurrogate(c)) { currentCharCategory = "IsSurrogate"; }
				else if (char.IsPunctuation(c)) { currentCharCategory = "IsPunctuation"; }
				else if (char.IsSeparator(c)) { currentCharCategory = "IsSeparator"; }
				else if (char.IsSymbol(c)) { currentCharCategory = "IsSymbol"; }
				else if (char.IsLetter(c)) { currentCharCategory = "IsLetter"; }
				else if (char.IsDigit(c)) { currentCharCategory = "IsDigit"; }
				else if (char.IsWhiteSpace(c)) { currentCharCategory = "IsWhiteSpace"; }
				else { currentCharCategory = "Unknown"; }

				// Adjacent characters of one category merge, so two commas in a row are counted as
				// a run separate from a single comma; the first character flushes the initial
				// empty run unless its own category is Unknown.
				if (currentCharCategory == lastCharCategory)
				{
					sameCategoryString += c.ToString();
				}
				else
				{
					if (charResult.ContainsKey(sameCategoryString))
					{
						charResult[sameCategoryString]++;
					}
					else
					{
						charResult.Add(sameCategoryString, 1);
					}
					lastCharCategory = currentCharCategory;
					sameCategoryString = c.ToString();
				}
			}
			List<string> charResultKey = charResult.Keys.ToList<string>();
			string delimiterString = string.Empty;
			// Strict greater-than keeps the first key in enumeration order that reaches the top
			// count; with no runs counted the result stays empty.
			for (int i = 0; i < charResultKey.Count; i++)
			{
				if (counter < charResult[charResultKey[i]])
				{
					delimiterString = charResultKey[i];
					counter = charResult[charResultKey[i]];
				}
			}
			return delimiterString;
		}

		/// <summary>
		/// Loads the XML the same way as the constructor and returns the Value of the last child
		/// whose trimmed Name matches ignoring case, or an empty string when none matches;
		/// malformed XML, a missing Formats element or a child without Name or Value is rethrown as
		/// a plain Exception with the message only.
		/// </summary>
		public static string GetPropertyValue(string xml, string propertyName)
		{
			string returnValue = string.Empty;
			try
			{
				XmlDocument xd = new XmlDocument();
				xd.XmlResolver = null;
				xd.LoadXml(xml);
				XmlNodeList xnl = xd.SelectNodes(tImportFileFormat + "/" + tFormats);

				foreach (XmlNode xn in xnl.Item(0).ChildNodes)
				{
					string xnName = xn.Attributes[tName].Value.Trim();
					string xnValue = xn.Attributes[tValue].Value;
					if (xnName.Equals(propertyName.Trim(), StringComparison.CurrentCultureIgnoreCase))
					{
						returnValue = xnValue;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("ERROR- come from Parameter.cs: " + ex.Message);
			}
			return returnValue;
		}
		/// <summary>
		/// Returns the Required attribute of the last matching child, or an empty string when none
		/// matches; Required is read from every child before the name test, so any child lacking it
		/// makes the call throw even when it is not the one asked for.
		/// </summary>
		public static string GetPropertyRequired(string xml, string propertyName)
		{
			string returnValue = string.Empty;
			try
			{
				XmlDocument xd = new XmlDocument();
				xd.XmlResolver = null;
				xd.LoadXml(xml);
				XmlNodeList xnl = xd.SelectNodes(tImportFileFormat + "/" + tFormats);

				foreach (XmlNode xn in xnl.Item(0).ChildNodes)
				{
					string xnName = xn.Attributes[tName].Value.Trim();
					string xnValue = xn.Attributes[tValue].Value;
					string xnRequired = xn.Attributes[tRequired].Value;
					if (xnName.Equals(propertyName.Trim(), StringComparison.CurrentCultureIgnoreCase))
					{
						returnValue = xnRequired;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("ERROR- come from Parameter.cs: " + ex.Message);
			}
			return returnValue;
		}
		#endregion
		#endregion 
	}
}
