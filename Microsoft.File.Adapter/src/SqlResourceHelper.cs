/*
 * Loads delimited flat files into SQL Server tables and builds the SQL, column maps and bcp format
 * files this needs. GetColumns is the hub. It reads the file's first line through
 * GetFlatFileDelimiter, the destination table's catalog metadata through the TableStructure query,
 * and the configured column list. From these it builds a column-definition table in the shape made
 * by GenerateColumnsDefineTable. In that table ColumnSeq is the target column position, MappingSeq
 * is the file field position, and 0 marks an unmapped entry. CreateTable, GenerateFormatFile and
 * GenerateXMLFormatFile all consume that table, and the SqlBulkCopy methods load DataSets
 * directly. Every statement runs through Execute or ExecuteToDataSet, each opening its own
 * connection built by GetConnectionString.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
#endregion

namespace Microsoft.File.Adapter
{
    /// <summary>
    /// Holds no state; every member is static. The public string fields are composite format
    /// templates for string.Format, so any literal brace in them would need doubling, and the
    /// placeholder numbers must match the arguments each caller passes.
    /// </summary>
    public static class SqlResourceHelper
    {
        #region Constants
        /// SSPI ConnString 
        public static readonly string SSPIConnectionString =
               @"Data Source={0}; Initial Catalog={1}; Integrated Security=SSPI;";

        /// ConnString
        public static readonly string ConnectionString =
               @"Data Source={0}; Initial Catalog={1}; User ID={2}; Password={3}";


        /// ConnectionContext ConnString
        public static readonly string ConnectionContextString =
               @"context connection=true";

        /// check schema exist SQL
        public static readonly string checkSchema = @"SELECT * FROM sys.schemas WHERE name = N'{0}'";

        /// truncate table
        public static readonly string truncateTableSQL = @"truncate table {0}";




        /// <summary>
        /// Placeholders: {0} is the table name inside a quoted literal (callers escape it), {1} is
        /// an extra WHERE condition such as a schema filter or empty, {2} is the delimiter echoed
        /// as MappingDelimiter, and {3} is the length used for char/binary columns whose precision
        /// is -1. The query reads the legacy catalog views and returns one row per column ordered
        /// by colorder, with DDL fragments (FullTypeDef with any DEFAULT text, IDDef,
        /// IsNullableDef) and bcp type, scale, precision and length values. Example: an nvarchar
        /// column with precision -1 and {3} = 4000 yields FullTypeDef nvarchar(4000).
        /// </summary>
        public static readonly string TableStructure = @"SELECT a.SchemaName, a.TableName,a.ColumnSeq , MappingSeq, MappingDelimiter, a.ColumnName ,CASE	WHEN [Type] LIKE '%INT' THEN [Type]
				WHEN [Type] IN ( 'datetime2','datetimeoffset','time') THEN [Type] + '(7)'
				WHEN [Type] LIKE ('%DATE%') THEN [Type]
				WHEN [Type] IN ('bit', 'bool','float','real','money','smallmoney','text','ntext')  THEN [Type]
				WHEN [Type] IN ('Decimal', 'numeric','float','real','money','smallmoney')  THEN [Type] + '('+cast([Precision] as varchar(10))+','+cast(Scale as varchar(10))+')'
			    WHEN [Type] IN ('char', 'nchar','varchar','nvarchar','binary','varbinary') AND [Precision] = -1 THEN [Type] + '({3})'
				WHEN [Type] IN ('char', 'nchar','varchar','nvarchar','binary','varbinary') THEN [Type] + '('+cast(ISNULL([Precision],length_Byte) as varchar(10))+')'
				else [Type]
				END   + case when defalut != '' then ' DEFAULT' + Defalut else Defalut end AS FullTypeDef,
				case when IsID ='y' then 'IDENTITY(1,1)' else '' end as IDDef,
				case when a.IsNullable ='y' then 'NULL' else 'NOT NULL' end as IsNullableDef,
				
				CASE	WHEN [Type] = 'float' THEN 'SQLFLT8'
				WHEN [Type] = 'real' THEN 'SQLFLT4'
				WHEN [Type] IN ( 'geography','geometry','hierarchyid') THEN 'SQLUDT'
				WHEN [Type] IN ( 'smalldatetime') THEN 'SQLDATETIM4'
				WHEN [Type] IN ( 'ntext') THEN 'SQLNCHAR'
				WHEN [Type] IN ( 'text') THEN 'SQLCHAR'
				WHEN [Type] IN ( 'smallmoney') THEN 'SQLMONEY4'
				WHEN [Type] IN ( 'sql_variant') THEN 'SQLVARIANT'
				WHEN [Type] IN ( 'timestamp') THEN 'SQLBINARY'
				WHEN [Type] IN ( 'uniqueidentifier') THEN 'SQLUNIQUEID'
				WHEN [Type] IN ( 'varbinary') THEN 'SQLVARYBIN'
				WHEN [Type] IN ( 'varchar') THEN 'SQLVARYCHAR'
				WHEN [Type] IN ( 'xml') THEN 'SQLNVARCHAR'
				else 'SQL'+ Upper([Type])
				END AS formatFileType,
				CASE 
				WHEN [Type] IN ( 'datetime2','datetimeoffset','time') THEN  '7'
				WHEN [Type] IN ('Decimal', 'numeric')  THEN  cast(Scale as varchar(10)) 
				else ''
				END AS formatFileScale,
				CASE 
				WHEN [Type] IN ('Decimal', 'numeric')  THEN  cast([Precision] as varchar(10)) 
				else ''
				END AS formatFilePrecision,
				CASE WHEN [Type] IN ('char', 'nchar','varchar','nvarchar','binary','varbinary') AND [Precision] != -1 THEN cast([Precision] as varchar(10))
				else ''
				END AS formatFileLength,a.IsID ,a.IsPK ,a.Type,a.Length_Byte ,a.Precision ,a.Scale ,a.IsNullable,a.Defalut 
								FROM (
		                          SELECT 
		                         SchemaName = ISNULL(s.name,'dbo'),
		                         TableName = d.name, 
		                         ColumnSeq = a.colorder, 
                                 MappingSeq = a.colorder, 
                                 MappingDelimiter = '{2}',
		                         ColumnName = a.name, 
		                         IsID =  CASE  WHEN COLUMNPROPERTY(a.id, a.name,  'IsIdentity') = 1 THEN 'Y'else ''  END , 
		                         IsPK =  CASE  WHEN EXISTS( SELECT  1  FROM sysobjects  WHERE xtype = 'PK'  AND name IN( SELECT  name  FROM sysindexes  WHERE indid IN( SELECT  indid FROM sysindexkeys  WHERE id = a.id  AND colid = a.colid ))) THEN 'Y'  ELSE ''  END , 
		                         Type = b.name,  
		                         Length_Byte = a.length, 
		                         [Precision] = COLUMNPROPERTY(a.id, a.name,  'PRECISION'), 
		                         Scale = ISNULL(COLUMNPROPERTY(a.id, a.name,  'Scale'),  0), 
		                         IsNullable =  CASE  WHEN a.isnullable = 1 THEN 'Y'  ELSE ''  END , 
		                         Defalut = ISNULL(e.text, '') 
		                         
		                         FROM syscolumns a 
		                         LEFT JOIN systypes b ON a.xtype = b.xtype and a.xusertype = b.xusertype 
		                         INNER JOIN sysobjects d ON a.id = d.id  AND d.xtype = 'U'  AND d.name < > 'dtproperties' 
		                         left join sys.schemas s ON d.uid = s.schema_id 
		                         LEFT JOIN syscomments e ON a.cdefault = e.id 
		                         WHERE  d.name = '{0}' {1} 
		                         ) a 
                                order by ColumnSeq
                              ";




        /// Bulk Insert SQL Script 
        public static readonly string BulkInsertScript =
        @"BULK INSERT {0}
								FROM '{1}'
								WITH
								(
                                    {2}
                                    {3} 
									DATAFILETYPE      = '{7}',
                                    FIRSTROW = {4},
									MAXERRORS = {5},
                                    CODEPAGE = 'RAW',   
                                    KEEPNULLS, 
									TABLOCK
                                    {6} 
								)

                                select @@ROWCOUNT
                                ";


        /// Table Column Query SQL Script.
        public static readonly string getTableColumnQuery = @"
                                SELECT  syscolumns.name  AS  ColumnName
                                FROM  sysobjects   
                                INNER  JOIN syscolumns  ON  sysobjects.id  =  syscolumns.id   
                                INNER  JOIN systypes  ON  syscolumns.xtype  =  systypes.xtype  
                                WHERE  (sysobjects.xtype  =  'U')   
                                AND  (sysobjects.name  <>  'dtproperties')   
                                AND  (sysobjects.name  =  '{0}')   
                                AND  (systypes.name  <>  'sysname')   
                                AND  (systypes.status  <>  3)    
                                GROUP BY  
                                syscolumns.name,  
                                sysobjects.name,  
                                syscolumns.xtype,
                                systypes.name,  
                                syscolumns.length,
                                syscolumns.isnullable ";

        /// BCP SQL Script
        public static readonly string SQLScript = " EXEC master..xp_cmdshell 'BCP {0} in {1} -c -t \"{2}\" {3} -T {4} {5} -m {6} {7}'";

        /// BCP Command
        public static readonly string SQLCommand = "{0} in {1} -t \"{2}\" {3} -S {4}  -c -T {5} {6} -m {7} {8}";
        #endregion


        #region Bulk Insert Methods

        /// <summary>
        /// Insert Data To Database with columns define
        /// Uses System.Data.SqlClient.SqlBulkCopy
        /// </summary>
        /// <param name="source">DataSet</param>
        /// <param name="fileFormatParameter">FileFormatParameter</param>
        public static void InsertDataToDBWithColumnDefine(DataSet source, Parameter fileFormatParameter)
        {
            // Nothing happens for a null DataSet or one without tables, and only the first table
            // is loaded even when more exist.
            if (!(source == null ||
                  !(source.Tables.Count > 0)))
            {
                // This connection serves only the bulk copy. The DROP/CREATE batch runs through
                // Execute on a separate connection, which has closed before this one opens.
                using (SqlConnection conn = new SqlConnection(GetConnectionString(fileFormatParameter)))
                {
                    // Builds "IF NOT EXISTS ... CREATE TABLE db.schema.table(" and then appends
                    // one bracketed "name NVARCHAR(n) NULL," per column. The trailing comma is cut
                    // off when the statement is closed.
                    StringBuilder strSQLBuilder = new StringBuilder(1000);
                    strSQLBuilder.Append("IF NOT EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     CREATE TABLE ").Append(fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable).Append("(");
                    // A "*" anywhere in ColumnNameList means every column of the DataTable goes
                    // first, in DataTable order, and the explicitly listed names follow.
                    if (fileFormatParameter.ColumnNameList.Contains("*"))
                    {
                        // Each DataTable column name is bracket-quoted, so spaces or "]" in header
                        // text still give a valid identifier. The width comes from
                        // GetNvarcharLength.
                        for (int i = 0; i < source.Tables[0].Columns.Count; i++)
                        {
                            string columnSQL = QuoteSqlIdentifier(source.Tables[0].Columns[i].ToString()) + " NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(source.Tables[0].Columns[i].ToString(), fileFormatParameter) + ") NULL,";
                            strSQLBuilder.Append(Environment.NewLine + columnSQL);
                        }
                    }
                    // The "*" is removed before splitting, so "*,Extra" yields an empty first
                    // entry (skipped) and "Extra". Each listed entry loses surrounding spaces and
                    // one outer bracket pair before re-quoting. For example, " [Amount]" becomes
                    // [Amount].
                    string[] columnsDefine = fileFormatParameter.ColumnNameList.Replace("*", "").Trim().Split(',');
                    for (int i = 0; i < columnsDefine.Length; i++)
                    {
                        // Empty entries come from the removed "*" or from doubled commas, and they
                        // add no column.
                        if (columnsDefine[i] != "")
                        {
                            // GetNvarcharLength receives the untrimmed entry. It trims spaces but
                            // not brackets, so a bracketed entry matches an index column only if
                            // the index list also holds it bracketed.
                            string columnSQL = QuoteSqlIdentifier(columnsDefine[i].Trim().TrimStart('[').TrimEnd(']')) + " NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(columnsDefine[i], fileFormatParameter) + ") NULL,";
                            strSQLBuilder.Append(Environment.NewLine + columnSQL);
                        }
                    }

                    // ToString(0, Length - 1) drops the comma after the last column definition
                    // before the closing parenthesis and END are added.
                    string sql = strSQLBuilder.ToString(0, strSQLBuilder.Length - 1) + @") " + Environment.NewLine + "END ";
                    // A guarded DROP is put in front of the CREATE, so the table is rebuilt with
                    // all-NVARCHAR columns on every call and existing rows are lost. The existence
                    // tests use schema.table in the connection's database, while DROP and CREATE
                    // use the three-part db.schema.table name.
                    sql = @"IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + "') AND type IN(N'U')) \r\n                            BEGIN \r\n                            DROP TABLE " + fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + Environment.NewLine + " END " + sql;

                    // The DDL must finish before the bulk copy starts, because SqlBulkCopy needs
                    // the destination table to exist.
                    SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), sql);
                    conn.Open();
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(conn))
                    {
                        // Rows are sent to the server in batches of 250000. The timeout is in
                        // seconds, so the copy effectively never times out.
                        sqlBulkCopy.BatchSize = 250000;
                        sqlBulkCopy.BulkCopyTimeout = 100000000;
                        // The destination name has no database part, so it resolves in the Initial
                        // Catalog, which GetConnectionString sets to DestinationDB.
                        sqlBulkCopy.DestinationTableName = fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable;
                        // No ColumnMappings are added, so columns map by ordinal: DataTable column
                        // i goes to table column i. That works here because the table was just
                        // created from the DataTable's own columns, in the same order.
                        sqlBulkCopy.WriteToServer(source.Tables[0]);
                    }
                    // Closing explicitly keeps the connection state plain; the using block would
                    // dispose it anyway.
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Insert Data To Database
        /// Uses System.Data.SqlClient.SqlBulkCopy
        /// </summary>
        /// <param name="source">DataSet</param>
        /// <param name="fileFormatParameter">FileFormatParameter</param>
        public static void InsertDataToDB(DataSet source, Parameter fileFormatParameter)
        {
            // Same guard as the single-table variant, but here every table in the DataSet is
            // loaded.
            if (!(source == null ||
                  !(source.Tables.Count > 0)))
            {
                // A single SqlConnection object is reused for all tables. It is opened and closed
                // once per iteration, because opening an already open connection throws.
                using (SqlConnection conn = new SqlConnection(GetConnectionString(fileFormatParameter)))
                {
                    // Table k goes to the k-th name of the comma-separated DestinationTable list.
                    // For example, "A,B" with three tables loads A, B and a generated wkTable_
                    // name for the third.
                    for (int k = 0; k < source.Tables.Count; k++)
                    {
                        string desTableName = SqlResourceHelper.GetTableName(k, fileFormatParameter.DestinationTable, fileFormatParameter.SourceFileName);
                        StringBuilder strSQLBuilder = new StringBuilder(1000);
                        // Same CREATE construction as in InsertDataToDBWithColumnDefine, with no
                        // "*" handling: the columns are exactly those of table k.
                        strSQLBuilder.Append("IF NOT EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + desTableName + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     CREATE TABLE ").Append(fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + desTableName).Append("(");

                        for (int i = 0; i < source.Tables[k].Columns.Count; i++)
                        {
                            string columnSQL = QuoteSqlIdentifier(source.Tables[k].Columns[i].ToString()) + " NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(source.Tables[k].Columns[i].ToString(), fileFormatParameter) + ") NULL,";
                            strSQLBuilder.Append(Environment.NewLine + columnSQL);
                        }

                        // The trailing comma of the last column definition is removed.
                        string sql = strSQLBuilder.ToString(0, strSQLBuilder.Length - 1) + @") " + Environment.NewLine + "END ";
                        // Each target table is dropped and recreated before its rows are copied,
                        // so prior contents are always replaced.
                        sql = @"IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + desTableName + "') AND type IN(N'U')) \r\n                            BEGIN \r\n                            DROP TABLE " + fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + desTableName + Environment.NewLine + " END " + sql;

                        // The DDL runs and commits on its own connection before the bulk copy
                        // connection is opened.
                        SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), sql);
                        // The connection is opened only after the table exists, so SqlBulkCopy can
                        // read the destination's metadata.
                        conn.Open();
                        using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(conn))
                        {
                            sqlBulkCopy.BatchSize = 250000;
                            sqlBulkCopy.BulkCopyTimeout = 100000000;
                            sqlBulkCopy.DestinationTableName = fileFormatParameter.DestinationTableSchema + "." + desTableName;
                            // Ordinal mapping again; the column order matches because the table
                            // was built from this same DataTable.
                            sqlBulkCopy.WriteToServer(source.Tables[k]);
                        }
                        // The connection must be closed here so the next iteration's Open
                        // succeeds.
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Bulk Insert Data To Database
        /// Uses System.Data.SqlClient.SqlBulkCopy
        /// </summary>
        /// <param name="source">DataSet</param>
        /// <param name="fileFormatParameter">FileFormatParameter</param>
        public static void BulkCopyDataToDB(DataSet source, Parameter fileFormatParameter)
        {
            // Any failure inside is rethrown as a plain Exception holding the method name and the
            // inner message only, so the original exception type and stack trace do not reach the
            // caller.
            try
            {
                int sourceCount = source.Tables.Count;
                if (!(source == null ||
                  !(sourceCount > 0)))
                {
                    // Unlike the methods above, existing tables are kept and appended to. The
                    // table is created only when CheckTable finds no table of that name.
                    using (SqlConnection conn = new SqlConnection(GetConnectionString(fileFormatParameter)))
                    {
                        for (int k = 0; k < sourceCount; k++)
                        {
                            // GetTableName falls back to a wkTable_ name built from the file name
                            // when the list has fewer entries than the DataSet has tables.
                            string tableName = SqlResourceHelper.GetTableName(k, fileFormatParameter.DestinationTable, fileFormatParameter.SourceFileName);
                            // With TruncateTable set, existing rows are removed first. This runs
                            // on a separate connection, and the statement is guarded so a missing
                            // table does nothing.
                            if (fileFormatParameter.TruncateTable)
                            {
                                string sql = @"IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + tableName + "') AND type IN(N'U')) \r\n                                              BEGIN \r\n                                              Truncate TABLE " + fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + tableName + Environment.NewLine + " END ";
                                SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), sql);
                            }
                            // The connection must be open before CheckTable, because GetSchema
                            // requires an open connection.
                            conn.Open();
                            // CheckTable matches by table name only, in any schema. A same-named
                            // table in a different schema therefore counts as existing.
                            if (SqlResourceHelper.CheckTable(conn, tableName))
                            {
                                using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(conn))
                                {
                                    sqlBulkCopy.BatchSize = 250000;
                                    sqlBulkCopy.BulkCopyTimeout = 100000000;
                                    sqlBulkCopy.DestinationTableName = fileFormatParameter.DestinationTableSchema + "." + tableName;

                                    // SetBulkTable keeps only the source columns whose names also
                                    // appear in the destination, in the order the column query
                                    // returned them. Ordinal mapping then sends projected column i
                                    // to destination column i.
                                    DataTable tbl = SqlResourceHelper.SetBulkTable(source.Tables[k], tableName, fileFormatParameter);
                                    sqlBulkCopy.WriteToServer(tbl);
                                }
                            }
                            else
                            {
                                // Table missing: it is created with one NVARCHAR NULL column per
                                // DataTable column, like InsertDataToDB.
                                StringBuilder strSQLBuilder = new StringBuilder(1000);
                                strSQLBuilder.Append("IF NOT EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + tableName + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     CREATE TABLE ").Append(fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + tableName).Append("(");

                                for (int i = 0; i < source.Tables[k].Columns.Count; i++)
                                {
                                    string columnSQL = QuoteSqlIdentifier(source.Tables[k].Columns[i].ToString()) + " NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(source.Tables[k].Columns[i].ToString(), fileFormatParameter) + ") NULL,";
                                    strSQLBuilder.Append(Environment.NewLine + columnSQL);
                                }

                                string sql = strSQLBuilder.ToString(0, strSQLBuilder.Length - 1) + @") " + Environment.NewLine + "END ";
                                // The guarded DROP only acts if the table appeared after the
                                // CheckTable call. The CREATE then runs.
                                sql = @" IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + tableName + "') AND type IN(N'U')) \r\n                                        BEGIN \r\n                                        DROP TABLE " + fileFormatParameter.DestinationDB + "." + fileFormatParameter.DestinationTableSchema + "." + tableName + Environment.NewLine + " END " + sql;

                                SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), sql);
                                // The connection opened before the existence check is still open
                                // and is reused for the copy.
                                using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(conn))
                                {
                                    sqlBulkCopy.BatchSize = 250000;
                                    sqlBulkCopy.BulkCopyTimeout = 100000000;
                                    sqlBulkCopy.DestinationTableName = fileFormatParameter.DestinationTableSchema + "." + tableName;
                                    // The full source table is written here, since the new table's
                                    // columns come from the same DataTable.
                                    sqlBulkCopy.WriteToServer(source.Tables[k]);
                                }
                            }

                            // The connection is closed so it can be reopened for the next table.
                            conn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over; the inner exception is not attached.
                throw new Exception("ERROR-SqlResourceHelper.cs BulkCopyDataToDB method: " + ex.Message);
            }
        }

        /// <summary>
        /// Get Table Name From Parameter.
        /// </summary>
        /// <param name="i">Seq</param>
        /// <param name="destinationTables">T_DestinationTable</param>
        /// <param name="fileName">T_SourceFileName</param>
        /// <returns></returns>
        public static string GetTableName(int i, string destinationTables, string fileName)
        {
            try
            {
                // The i-th comma-separated entry is returned as written, including any spaces
                // after the comma. An index past the end raises IndexOutOfRangeException, and a
                // null list raises NullReferenceException; both land in the catch below.
                string[] tables = destinationTables.Split(',');
                if (tables[i] != null)
                    return tables[i].ToString();
                else
                    return "wkTable_" + fileName.Replace(".", "_") + i;
            }
            catch
            {
                // The fallback name is "wkTable_", then the file name with dots turned to
                // underscores, then the index. For example, i = 2 and data.csv give
                // wkTable_data_csv2.
                return "wkTable_" + fileName.Replace(".", "_") + i;
            }
        }

        /// <summary>
        /// check table is exists
        /// </summary>
        /// <param name="conn">SqlConnection</param>
        /// <param name="tableName">table to check</param>
        /// <returns>Table is Exists return true else return false</returns>
        public static bool CheckTable(SqlConnection conn, string tableName)
        {
            // GetSchema("Tables") returns the schema collection of tables for the open
            // connection's database, with a TABLE_NAME column. The filter compares the name only.
            DataTable tablenames = conn.GetSchema("Tables");
            // The table name is placed inside a DataTable filter expression, and DataTable.Select
            // compares strings case-insensitively unless CaseSensitive is set.
            DataRow[] result = tablenames.Select(string.Format("TABLE_NAME='{0}'", tableName));
            if (result.Length > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Set BulkTable 
        /// </summary>
        /// <param name="sourceTable">Source DataTable</param>
        /// <param name="tableName">table name</param>
        /// <param name="fileFormatParameter">Parameter</param>
        /// <returns></returns>
        public static DataTable SetBulkTable(DataTable sourceTable, string tableName, Parameter fileFormatParameter)
        {
            // An empty DataTable is returned when the column query yields no result set.
            DataTable table = new DataTable();
            // The column query looks the table up by name among user tables, with no schema
            // filter. The name is escaped for the literal.
            string sql = string.Format(getTableColumnQuery, EscapeSqlLiteral(tableName));
            DataSet dataSource = ExecuteToDataSet(GetConnectionString(fileFormatParameter), sql);
            if (dataSource.Tables.Count > 0)
            {
                // Get ColumnNames Of Table Contained in Both Query Result and Source File 
                string[] columnNames = GetCommonColumnName(sourceTable, dataSource.Tables[0]);
                // GetCommonColumnName always returns an array here; it is empty when no names
                // match.
                if (columnNames != null)
                {
                    DataView view = sourceTable.DefaultView;
                    // ToTable with distinct false copies every row but keeps only the listed
                    // columns, in the order they appear in the array.
                    table = view.ToTable("sourceTable", false, columnNames);
                }
            }

            return table;
        }

        /// <summary>
        /// Get ColumnNames Of Table Contained in Both Query Result and Source File 
        /// </summary>
        /// <param name="sourceTable">Source Data Table</param>
        /// <param name="destinationTable">Destination</param>
        /// <returns></returns>
        public static string[] GetCommonColumnName(DataTable sourceTable, DataTable destinationTable)
        {
            // Returns the destination column names that also occur as source column names, in
            // destination order. Matching is exact and case-sensitive, and duplicates collapse
            // because Intersect yields distinct values. Example: destination Id, Name, Amt with
            // source Name, Id, Extra gives Id, Name.
            string[] commonColumnNames = null;   // string array used for column
            List<string> listA = new List<string>();   // Destination table column names
            List<string> listB = new List<string>();   //  Source table column names
            for (int i = 0; i < destinationTable.Rows.Count; i++)      //  Add Destination table column names to List1
            {
                // The first field of each destination row is taken as a column name; the
                // getTableColumnQuery result has ColumnName as its only column.
                listA.Add(destinationTable.Rows[i][0].ToString());
            }
            for (int i = 0; i < sourceTable.Columns.Count; i++)       //  Add Source table column names to List2
            {
                listB.Add(sourceTable.Columns[i].ColumnName.ToString());
            }
            // Intersect keeps the order of the first sequence, so the destination order decides
            // the projected column order.
            var intersect = listA.Intersect(listB);                 // use Linq Intersect returns Source table and Destination table common column names.
            // Intersect yields an empty sequence rather than null, so this block always runs and
            // builds an array, possibly of length zero.
            if (intersect != null)
            {
                // Count() enumerates the intersection once to size the array, and the loop below
                // enumerates it again to fill it.
                commonColumnNames = new string[intersect.Count()];
                int i = 0;
                foreach (var colName in intersect)               // Add the values produced by the Intersect method to the Array
                {
                    commonColumnNames[i] = colName.ToString();
                    i++;
                }
            }
            return commonColumnNames;
        }

        /// <summary>
        /// Merge Temp Table To Destination
        /// </summary>
        /// <param name="sourceTableName"></param>
        /// <param name="destinationTableName"></param>
        /// <param name="fileFormatParameter"></param>
        public static void MergeTempTableToDestination(string sourceTableName, string destinationTableName, Parameter fileFormatParameter)
        {
            // Placeholders: {0} is the target, {1} the source read WITH (NOLOCK), {2} the ON key
            // equality, {3}/{4} the non-key column lists compared by BINARY_CHECKSUM, {5} the SET
            // list, {6} the insert column list and {7} the insert values. Matched rows are updated
            // only when their checksums differ. Source-only rows are inserted, and target-only
            // rows are left alone. The closing semicolon is required after a MERGE statement.
            string parameter =
                @"DECLARE @ETLCurrentDtTm BIGINT
                    SELECT @ETLCurrentDtTm = (DATEDIFF(SECOND,'1/1/2000',GETUTCDATE()))

                    MERGE {0} Target
                    USING {1} Source  WITH (NOLOCK)
                    ON {2}
                    WHEN MATCHED
                    AND BINARY_CHECKSUM 
                    (
                        {3}
                    ) 
                    !=
                    BINARY_CHECKSUM 
                    (           
                        {4}
                    )
                    THEN 
                        UPDATE 
                        SET         
								{5}   

                    WHEN NOT MATCHED BY Target
                    THEN
                        INSERT 
                        (                 
                                {6}
                        )     
                        VALUES
                        (     
                                {7}                  
                        )
                    ; ";
            // Both settings are comma-separated names. Each name has all brackets and surrounding
            // spaces removed and is then bracket-quoted again.
            string[] keys = fileFormatParameter.MergeKey.Split(',');
            string[] columns = fileFormatParameter.MergeColumns.Split(',');
            string update = string.Empty;
            string setValue = string.Empty;
            string destinationValue = string.Empty;
            string onValue = string.Empty;
            string insertValue = string.Empty;

            // Example: MergeKey "Id, [Region]" gives Target.[Id] = Source.[Id] AND Target.[Region]
            // = Source.[Region].
            foreach (string key in keys)
            {
                string keyValue = "[" + key.Replace("[", "").Replace("]", "").Trim() + "]";
                onValue += (onValue.Length > 0 ? " AND " : "") + "Target." + keyValue + " = Source." + keyValue;
            }
            // Each merge column is compared case-insensitively with every key in bracketed form,
            // to decide whether it is a key column.
            foreach (string column in columns)
            {
                bool isKey = false;
                string columnValue = "[" + column.Replace("[", "").Replace("]", "").Trim() + "]";
                foreach (string key in keys)
                {
                    string keyValue = "[" + key.Replace("[", "").Replace("]", "").Trim() + "]";
                    if (columnValue.Equals(keyValue, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isKey = true;
                    }

                }
                // Key columns are left out of the checksum and SET lists, because rows are matched
                // on them. Every column, keys included, goes into the INSERT values.
                if (!isKey)
                {
                    update += "Source." + columnValue + ",";
                    destinationValue += "Target." + columnValue + ",";
                    setValue += "Target." + columnValue + " = Source." + columnValue + ",";
                }
                insertValue += "Source." + columnValue + ",";
            }
            // Each list loses its trailing comma. At least one non-key merge column is required;
            // otherwise the update list is empty and Substring(0, -1) throws
            // ArgumentOutOfRangeException. The insert column list uses MergeColumns as given, in
            // the same order as the values. Example: keys "Id" and columns "Id,Name" give SET
            // Target.[Name] = Source.[Name] and VALUES Source.[Id],Source.[Name].
            string sql = string.Format(parameter, destinationTableName, sourceTableName, onValue, update.Substring(0, update.Length - 1), destinationValue.Substring(0, destinationValue.Length - 1), setValue.Substring(0, setValue.Length - 1), fileFormatParameter.MergeColumns, insertValue.Substring(0, insertValue.Length - 1));

            // The whole MERGE runs as one batch on its own connection, with no command timeout.
            SqlResourceHelper.Execute(GetConnectionString(fileFormatParameter), sql);
        }

        /// <summary>
        /// Merge Temp Table To Destination
        /// </summary>
        /// <param name="fileFormatParameter"></param>
        public static void MergeTempTableToDestination(Parameter fileFormatParameter)
        {
            // The staging table name is the destination name plus "Temp"; for example, Orders
            // merges from OrdersTemp. Both names are used exactly as configured.
            SqlResourceHelper.MergeTempTableToDestination(fileFormatParameter.DestinationTable + "Temp", fileFormatParameter.DestinationTable, fileFormatParameter);
        }

        /// <summary>
        /// Get Columns
        /// </summary>
        /// <param name="fileFormatParameter"></param>
        /// <returns></returns>
        public static DataTable GetColumns(Parameter fileFormatParameter)
        {
            // Every branch below either assigns result or throws, so the final mapping check
            // always sees a table.
            DataTable result = null;
            DataTable flatFile = null;

            string filePath = fileFormatParameter.SourceFileFullName;
            string delimiter = fileFormatParameter.GetDelimiter();
            bool isFirstRowColumnName = fileFormatParameter.UseFirstRowAsColumnName;

            // The file's first line gives one row per field position. A blank or repeated header
            // field has ColumnSeq 0 and is skipped by the loops below.
            flatFile = SqlResourceHelper.GetFlatFileDelimiter(fileFormatParameter);

            // This reads the destination table's metadata. The schema filter is added only when
            // DestinationTableSchema is not blank, and that property must not be null because Trim
            // is called on it. The delimiter has its quotes doubled for the literal, and
            // ColumnSchemaNvarcharLength supplies the length for max-precision types.
            DataSet columnSchema = ExecuteToDataSet(GetConnectionString(fileFormatParameter), string.Format(TableStructure, EscapeSqlLiteral(fileFormatParameter.DestinationTable), string.IsNullOrEmpty(fileFormatParameter.DestinationTableSchema.Trim()) ? string.Empty : "and s.name ='" + EscapeSqlLiteral(fileFormatParameter.DestinationTableSchema.Trim()) + "'", delimiter.Replace("'", "''"), EscapeSqlLiteral(fileFormatParameter.ColumnSchemaNvarcharLength)));
            // True when the table is missing from the database or the metadata query returned no
            // columns.
            bool noMatchedTableOrColumn = !(columnSchema != null &&
                                             columnSchema.Tables.Count > 0 &&
                                             columnSchema.Tables[0].Rows.Count > 0);

            DataTable columnsDefineTable = null;
            // ColumnNameList must not be null, since it is trimmed here.
            bool flatFileColumnNameIsEmpty = string.IsNullOrEmpty(fileFormatParameter.ColumnNameList.Trim());
            // T_ColumnNameList Not Empty 
            if (!flatFileColumnNameIsEmpty)
            {
                // Each trimmed name is stored with its 1-based position in the list, and that
                // position becomes its MappingSeq. A repeated name keeps its first position, but
                // the counter still advances. Example: "A,B,A,C" gives A=1, B=2, C=4. A blank
                // entry throws.
                List<string> flatFileColumns = fileFormatParameter.ColumnNameList.Split(',').ToList<string>();
                int seq = 1;
                Dictionary<string, int> flatFileColumnsWithMaapingSeq = new Dictionary<string, int>();
                foreach (string column in flatFileColumns)
                {
                    if (!string.IsNullOrEmpty(column.Trim()))
                    {
                        if (!flatFileColumnsWithMaapingSeq.ContainsKey(column.Trim()))
                        {
                            flatFileColumnsWithMaapingSeq.Add(column.Trim(), seq);
                        }
                    }
                    else
                    {
                        throw new Exception("ERROR-In T_ColumnNameList. Please check!");
                    }
                    seq++;
                }

                // Builds one row per distinct listed name. ColumnSeq runs 1, 2, 3 in list order,
                // MappingSeq holds the list position, and every type is NVARCHAR NULL. A "*" entry
                // becomes an ordinary row named "*", which later branches expand.
                columnsDefineTable = GenerateColumnsDefineTable();
                int columnSeq = 1;
                foreach (string key in flatFileColumnsWithMaapingSeq.Keys)
                {

                    string temp = key;
                    // IF T_ColumnNameList Text In [] return columnName without []
                    if (key.IndexOf("[") == 0 &&
                       key.LastIndexOf("]") == key.Length - 1)
                    {
                        temp = key.Substring(1, key.Length - 2);
                    }


                    DataRow dr = columnsDefineTable.NewRow();
                    dr["SchemaName"] = fileFormatParameter.DestinationTableSchema;
                    dr["TableName"] = fileFormatParameter.DestinationTable;
                    dr["ColumnName"] = temp;
                    dr["ColumnSeq"] = columnSeq;
                    dr["MappingSeq"] = flatFileColumnsWithMaapingSeq[key];
                    dr["MappingDelimiter"] = delimiter;
                    // The width is IndexColumnNvarcharLength for names in IndexColumnNameList and
                    // ColumnSchemaNvarcharLength for all others.
                    dr["FullTypeDef"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(temp, fileFormatParameter) + ")";
                    dr["IsNullableDef"] = "NULL";
                    dr["formatFileType"] = "SQLNVARCHAR";
                    dr["Type"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(temp, fileFormatParameter) + ")";
                    dr["IsNullable"] = "Y";

                    columnsDefineTable.Rows.Add(dr);
                    columnSeq++;
                }
            }



            // When recreating, the table will be rebuilt, so the column layout comes only from the
            // list and the file header, never from existing metadata.
            if (fileFormatParameter.RecreateDestinationTable)
            {
                if (!flatFileColumnNameIsEmpty)
                {
                    // With both a list and a header, list entries are processed in order: "*"
                    // expands to every real header field, and any other name is looked up among
                    // the header fields.
                    if (isFirstRowColumnName)
                    {
                        result = GenerateColumnsDefineTable();
                        foreach (DataRow dr in columnsDefineTable.Rows)
                        {
                            // "*" inserts every non-empty header field at this point in the order,
                            // carrying the header's positions.
                            if (dr["ColumnName"].ToString().Trim().Equals("*"))
                            {
                                foreach (DataRow csvRow in flatFile.Rows)
                                {

                                    // ColumnSeq 0 marks a blank or repeated header position from
                                    // GetFlatFileDelimiter; such positions are not columns.
                                    if (int.Parse(csvRow["ColumnSeq"].ToString()) != 0)
                                    {
                                        // DataTable.Select matches case-insensitively by default.
                                        // So a name that appears both through "*" and explicitly
                                        // throws, whichever of the two comes second.
                                        DataRow[] drExist = result.Select("ColumnName = '" + csvRow["ColumnName"].ToString() + "'");
                                        if (drExist.Length > 0)
                                        {
                                            throw new Exception("ERROR-Duplicate column name in T_ColumnNameList. please remove * or set T_UseFirstRowAsColumnName as false.");
                                        }
                                        DataRow newColumnDR = result.NewRow();
                                        newColumnDR["SchemaName"] = csvRow["SchemaName"];
                                        newColumnDR["TableName"] = csvRow["TableName"];
                                        newColumnDR["ColumnName"] = csvRow["ColumnName"];
                                        newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                        newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                        newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                        newColumnDR["FullTypeDef"] = csvRow["FullTypeDef"];
                                        newColumnDR["IsNullableDef"] = csvRow["IsNullableDef"];
                                        newColumnDR["formatFileType"] = csvRow["formatFileType"];
                                        newColumnDR["Type"] = csvRow["Type"];
                                        newColumnDR["IsNullable"] = csvRow["IsNullable"];
                                        result.Rows.Add(newColumnDR);
                                    }


                                }

                            }
                            else
                            {
                                // A listed name that was already added, for example through an
                                // earlier "*", is rejected.
                                DataRow[] drExist = result.Select("ColumnName = '" + dr["ColumnName"].ToString() + "'");
                                if (drExist.Length > 0)
                                {
                                    throw new Exception("ERROR-Duplicate column name in T_ColumnNameList.");
                                }
                                DataRow newColumnDR = result.NewRow();
                                newColumnDR["SchemaName"] = dr["SchemaName"];
                                newColumnDR["TableName"] = dr["TableName"];
                                newColumnDR["ColumnName"] = dr["ColumnName"];
                                // The defaults -1 and 0 mean the listed column was not found in
                                // the header. The table still gets that column, but no file field
                                // feeds it.
                                newColumnDR["ColumnSeq"] = -1;
                                newColumnDR["MappingSeq"] = 0;
                                newColumnDR["MappingDelimiter"] = delimiter;
                                newColumnDR["FullTypeDef"] = dr["FullTypeDef"];
                                newColumnDR["IsNullableDef"] = dr["IsNullableDef"];
                                newColumnDR["formatFileType"] = dr["formatFileType"];
                                newColumnDR["Type"] = dr["Type"];
                                newColumnDR["IsNullable"] = dr["IsNullable"];
                                // Header rows with ColumnSeq 0 are ignored. Names are compared
                                // trimmed and case-insensitively. Example: list "Name" with header
                                // "Id|Name" takes ColumnSeq 2 and MappingSeq 2.
                                foreach (DataRow csvRow in flatFile.Rows)
                                {
                                    if (int.Parse(csvRow["ColumnSeq"].ToString()) != 0)
                                    {
                                        if (csvRow["ColumnName"].ToString().Trim().Equals(dr["ColumnName"].ToString().Trim(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                            newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                            newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                        }
                                    }
                                }
                                result.Rows.Add(newColumnDR);

                            }
                        }
                    }
                    else
                    {
                        // With a list but no header, the n-th listed name maps to the n-th file
                        // field through the MappingSeq set earlier.
                        result = columnsDefineTable;
                    }
                }
                else
                {
                    // Without a list, the header must supply the names, and every non-empty header
                    // field becomes a column.
                    if (isFirstRowColumnName)
                    {
                        result = GenerateColumnsDefineTable();
                        foreach (DataRow csvRow in flatFile.Rows)
                        {
                            if (int.Parse(csvRow["ColumnSeq"].ToString()) != 0)
                            {
                                DataRow[] drExist = result.Select("ColumnName = '" + csvRow["ColumnName"].ToString() + "'");
                                if (drExist.Length > 0)
                                {
                                    throw new Exception("ERROR-Duplicate column name in T_ColumnNameList. please remove * or set T_UseFirstRowAsColumnName as false.");
                                }
                                DataRow newColumnDR = result.NewRow();
                                newColumnDR["SchemaName"] = csvRow["SchemaName"];
                                newColumnDR["TableName"] = csvRow["TableName"];
                                newColumnDR["ColumnName"] = csvRow["ColumnName"];
                                newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                newColumnDR["FullTypeDef"] = csvRow["FullTypeDef"];
                                newColumnDR["IsNullableDef"] = csvRow["IsNullableDef"];
                                newColumnDR["formatFileType"] = csvRow["formatFileType"];
                                newColumnDR["Type"] = csvRow["Type"];
                                newColumnDR["IsNullable"] = csvRow["IsNullable"];
                                result.Rows.Add(newColumnDR);
                            }


                        }
                    }
                    else
                    {
                        throw new Exception("ERROR-Must set T_ColumnNameList or set T_UseFirstRowAsColumnName as True when  T_RecreateDestinationTable is true.");
                    }
                }
                // Every row whose ColumnSeq is not 0 is renumbered consecutively in row order,
                // including -1 rows for listed names absent from the file. Example: [2, -1, 3]
                // becomes [1, 2, 3]. Rows holding 0 keep 0 and are neither created nor loaded.
                int newSeq = 1;

                // Fix ColumnSeq
                foreach (DataRow dr in result.Rows)
                {
                    if (int.Parse(dr["ColumnSeq"].ToString()) != 0)
                    {
                        dr["ColumnSeq"] = newSeq;
                        newSeq++;
                    }
                }
            }
            else
            {
                // When the table exists and is not being recreated, ColumnSeq ends up as the
                // destination column's colorder, and names the table lacks are set to 0.
                if (!noMatchedTableOrColumn)
                {
                    if (!flatFileColumnNameIsEmpty)
                    {
                        // The list-and-header construction below mirrors the recreate branch.
                        if (isFirstRowColumnName)
                        {
                            result = GenerateColumnsDefineTable();
                            foreach (DataRow dr in columnsDefineTable.Rows)
                            {
                                if (dr["ColumnName"].ToString().Trim().Equals("*"))
                                {
                                    foreach (DataRow csvRow in flatFile.Rows)
                                    {
                                        if (int.Parse(csvRow["ColumnSeq"].ToString()) != 0)
                                        {
                                            DataRow[] drExist = result.Select("ColumnName = '" + csvRow["ColumnName"].ToString() + "'");
                                            if (drExist.Length > 0)
                                            {
                                                throw new Exception("ERROR-T_ColumnNameList contains *, Duplicate column name. please remove * or set T_UseFirstRowAsColumnName as false.");
                                            }
                                            DataRow newColumnDR = result.NewRow();
                                            newColumnDR["SchemaName"] = csvRow["SchemaName"];
                                            newColumnDR["TableName"] = csvRow["TableName"];
                                            newColumnDR["ColumnName"] = csvRow["ColumnName"];
                                            newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                            newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                            newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                            newColumnDR["FullTypeDef"] = csvRow["FullTypeDef"];
                                            newColumnDR["IsNullableDef"] = csvRow["IsNullableDef"];
                                            newColumnDR["formatFileType"] = csvRow["formatFileType"];
                                            newColumnDR["Type"] = csvRow["Type"];
                                            newColumnDR["IsNullable"] = csvRow["IsNullable"];
                                            result.Rows.Add(newColumnDR);
                                        }


                                    }



                                }
                                else
                                {
                                    DataRow[] drExist = result.Select("ColumnName = '" + dr["ColumnName"].ToString() + "'");
                                    if (drExist.Length > 0)
                                    {
                                        throw new Exception("ERROR-Duplicate column name in T_ColumnNameList.");
                                    }
                                    DataRow newColumnDR = result.NewRow();
                                    newColumnDR["SchemaName"] = dr["SchemaName"];
                                    newColumnDR["TableName"] = dr["TableName"];
                                    newColumnDR["ColumnName"] = dr["ColumnName"];
                                    newColumnDR["ColumnSeq"] = -1;
                                    newColumnDR["MappingSeq"] = 0;
                                    newColumnDR["MappingDelimiter"] = delimiter;
                                    newColumnDR["FullTypeDef"] = dr["FullTypeDef"];
                                    newColumnDR["IsNullableDef"] = dr["IsNullableDef"];
                                    newColumnDR["formatFileType"] = dr["formatFileType"];
                                    newColumnDR["Type"] = dr["Type"];
                                    newColumnDR["IsNullable"] = dr["IsNullable"];

                                    foreach (DataRow csvRow in flatFile.Rows)
                                    {
                                        // Here the names are compared without trimming, and
                                        // zero-position header rows are not skipped.
                                        if (csvRow["ColumnName"].ToString().Equals(dr["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                            newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                            newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                        }
                                    }

                                    result.Rows.Add(newColumnDR);


                                }
                            }

                            // Each row's ColumnSeq is replaced by the matching destination
                            // column's ordinal, matched case-insensitively by name. Rows whose
                            // names are not in the table get ColumnSeq and MappingSeq 0, so they
                            // drop out of the mapping.
                            for (int i = 0; i < result.Rows.Count; i++)
                            {
                                bool exists = false;
                                foreach (DataRow dr in columnSchema.Tables[0].Rows)
                                {
                                    if (result.Rows[i]["ColumnName"].ToString().Equals(dr["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        exists = true;
                                        result.Rows[i]["ColumnSeq"] = dr["ColumnSeq"];
                                        break;
                                    }

                                }
                                if (!exists)
                                {
                                    result.Rows[i]["ColumnSeq"] = 0;
                                    result.Rows[i]["MappingSeq"] = 0;
                                }
                            }
                        }
                        else
                        {
                            // With a list but no header, MappingSeq stays the list position, and
                            // ColumnSeq is replaced by the destination ordinal, or 0 when the
                            // table lacks that name.
                            result = columnsDefineTable.Copy();
                            for (int i = 0; i < columnsDefineTable.Rows.Count; i++)
                            {
                                bool exists = false;
                                foreach (DataRow dr in columnSchema.Tables[0].Rows)
                                {
                                    if (columnsDefineTable.Rows[i]["ColumnName"].ToString().Equals(dr["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        exists = true;
                                        result.Rows[i]["ColumnSeq"] = dr["ColumnSeq"];
                                        break;
                                    }
                                }
                                if (!exists)
                                {
                                    // The copy keeps the original row order, so this search finds
                                    // the same row by name and clears both sequences.
                                    for (int j = 0; j < result.Rows.Count; j++)
                                    {
                                        if (result.Rows[j]["ColumnName"].ToString().Equals(columnsDefineTable.Rows[i]["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            result.Rows[j]["ColumnSeq"] = 0;
                                            result.Rows[j]["MappingSeq"] = 0;
                                            break;
                                        }
                                    }

                                }


                            }
                        }
                    }
                    else
                    {
                        // With only a header, every header field is mapped by name to the existing
                        // table. Fields the table lacks get ColumnSeq and MappingSeq 0.
                        if (isFirstRowColumnName)
                        {
                            result = flatFile.Copy();
                            for (int i = 0; i < flatFile.Rows.Count; i++)
                            {
                                bool exists = false;
                                foreach (DataRow dr in columnSchema.Tables[0].Rows)
                                {
                                    if (flatFile.Rows[i]["ColumnName"].ToString().Equals(dr["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        exists = true;
                                        result.Rows[i]["ColumnSeq"] = dr["ColumnSeq"];
                                        break;
                                    }

                                }
                                if (!exists)
                                {
                                    for (int j = 0; j < result.Rows.Count; j++)
                                    {
                                        if (result.Rows[j]["ColumnName"].ToString().Equals(flatFile.Rows[i]["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase) &&
                                            int.Parse(result.Rows[i]["ColumnSeq"].ToString()) != -1
                                            )
                                        {
                                            result.Rows[j]["ColumnSeq"] = 0;
                                            result.Rows[j]["MappingSeq"] = 0;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With neither a list nor a header, nothing names the file fields, so
                            // this path always fails.
                            throw new Exception("ERROR-Must set T_ColumnNameList or set T_RecreateDestinationTable as true or set T_UseFirstRowAsColumnName as true.");
                        }
                    }
                }
                else
                {
                    // If the table does not exist and recreate is off, the same constructions are
                    // used as when recreating, and the table is created later from this result.
                    if (!flatFileColumnNameIsEmpty)
                    {
                        if (isFirstRowColumnName)
                        {
                            result = GenerateColumnsDefineTable();
                            foreach (DataRow dr in columnsDefineTable.Rows)
                            {
                                if (dr["ColumnName"].ToString().Trim().Equals("*"))
                                {
                                    foreach (DataRow csvRow in flatFile.Rows)
                                    {
                                        if (int.Parse(csvRow["ColumnSeq"].ToString()) != 0)
                                        {
                                            DataRow[] drExist = result.Select("ColumnName = '" + csvRow["ColumnName"].ToString() + "'");
                                            if (drExist.Length > 0)
                                            {
                                                throw new Exception("ERROR-Duplicate column name in T_ColumnNameList. please remove * or set T_UseFirstRowAsColumnName as false.");
                                            }
                                            DataRow newColumnDR = result.NewRow();
                                            newColumnDR["SchemaName"] = csvRow["SchemaName"];
                                            newColumnDR["TableName"] = csvRow["TableName"];
                                            newColumnDR["ColumnName"] = csvRow["ColumnName"];
                                            newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                            newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                            newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                            newColumnDR["FullTypeDef"] = csvRow["FullTypeDef"];
                                            newColumnDR["IsNullableDef"] = csvRow["IsNullableDef"];
                                            newColumnDR["formatFileType"] = csvRow["formatFileType"];
                                            newColumnDR["Type"] = csvRow["Type"];
                                            newColumnDR["IsNullable"] = csvRow["IsNullable"];
                                            result.Rows.Add(newColumnDR);
                                        }
                                    }
                                }
                                else
                                {
                                    DataRow[] drExist = result.Select("ColumnName = '" + dr["ColumnName"].ToString() + "'");
                                    if (drExist.Length > 0)
                                    {
                                        throw new Exception("ERROR-Duplicate column name in T_ColumnNameList.");
                                    }
                                    DataRow newColumnDR = result.NewRow();
                                    newColumnDR["SchemaName"] = dr["SchemaName"];
                                    newColumnDR["TableName"] = dr["TableName"];
                                    newColumnDR["ColumnName"] = dr["ColumnName"];
                                    newColumnDR["ColumnSeq"] = -1;
                                    newColumnDR["MappingSeq"] = 0;
                                    newColumnDR["MappingDelimiter"] = delimiter;
                                    newColumnDR["FullTypeDef"] = dr["FullTypeDef"];
                                    newColumnDR["IsNullableDef"] = dr["IsNullableDef"];
                                    newColumnDR["formatFileType"] = dr["formatFileType"];
                                    newColumnDR["Type"] = dr["Type"];
                                    newColumnDR["IsNullable"] = dr["IsNullable"];

                                    foreach (DataRow csvRow in flatFile.Rows)
                                    {
                                        if (csvRow["ColumnName"].ToString().Equals(dr["ColumnName"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            newColumnDR["ColumnSeq"] = csvRow["ColumnSeq"];
                                            newColumnDR["MappingSeq"] = csvRow["MappingSeq"];
                                            newColumnDR["MappingDelimiter"] = csvRow["MappingDelimiter"];
                                        }
                                    }

                                    result.Rows.Add(newColumnDR);
                                }
                            }
                        }
                        else
                        {
                            result = columnsDefineTable;
                        }
                    }
                    else
                    {
                        if (isFirstRowColumnName)
                        {
                            // Here the header layout table itself is returned, not a copy, so the
                            // renumbering below changes the same object.
                            result = flatFile;
                        }
                        else
                        {
                            throw new Exception("ERROR-Must set T_ColumnNameList or set T_RecreateDestinationTable as true or set T_UseFirstRowAsColumnName as true, Because T_DestinationTable isn't existent in DB.");
                        }
                    }



                    // Renumbering works as in the recreate branch, giving consecutive ColumnSeq
                    // values to every row not marked 0.
                    int newSeq = 1;

                    // Fix ColumnSeq
                    foreach (DataRow dr in result.Rows)
                    {
                        if (int.Parse(dr["ColumnSeq"].ToString()) != 0)
                        {
                            dr["ColumnSeq"] = newSeq;
                            newSeq++;
                        }
                    }
                }




            }



            // At least one row must link a real file field to a table column, meaning MappingSeq
            // is not "0" and ColumnSeq is positive. Example: if no header name exists in the
            // destination table, every row is 0 and this throws.
            bool noColumnsDefine = true;
            foreach (DataRow dr in result.Rows)
            {
                if (!(dr["MappingSeq"].ToString().Equals("0") ||
                      int.Parse(dr["ColumnSeq"].ToString()) <= 0))
                {
                    noColumnsDefine = false;
                    break;
                }
            }

            if (noColumnsDefine)
            {
                throw new Exception("ERROR-No columns mapping. Please check setting for T_ColumnNameList , T_UseFirstRowAsColumnName and T_DestinationTable");
            }
            return result;
        }

        /// <summary>
        /// Get Flat File Schema
        /// </summary>
        /// <param name="fileFormatParameter"></param>
        /// <returns></returns>
        public static DataTable GetFlatFileDelimiter(Parameter fileFormatParameter)
        {
            // The result stays null when the file exists but Peek finds no data. A missing file
            // throws.
            DataTable result = null;

            string filePath = fileFormatParameter.SourceFileFullName;
            string delimiter = fileFormatParameter.GetDelimiter();
            bool isFirstRowColumnName = fileFormatParameter.UseFirstRowAsColumnName;

            Dictionary<string, int> columnNameIndex = new Dictionary<string, int>();

            if (System.IO.File.Exists(filePath))
            {
                // The StreamReader detects a byte-order mark and otherwise reads UTF-8. Only the
                // first line is used.
                using (StreamReader sr = new StreamReader(filePath))
                {
                    if (sr.Peek() > 0)
                    {

                        string line = sr.ReadLine();
                        // For CSV with a blank FileDelimiter, the field layout comes from
                        // GetCSVColumns, whose rows carry columnName, seq and a per-field
                        // delimiter, instead of from splitting on a single delimiter.
                        if (fileFormatParameter.FileType.Trim().Equals("CSV", StringComparison.CurrentCultureIgnoreCase) &&
                           string.IsNullOrEmpty(fileFormatParameter.FileDelimiter.Trim()))
                        {
                            DataTable cSVColumns = fileFormatParameter.GetCSVColumns();
                            result = GenerateColumnsDefineTable();
                            int i = 1;
                            foreach (DataRow drC in cSVColumns.Rows)
                            {
                                DataRow dr = result.NewRow();
                                dr["SchemaName"] = fileFormatParameter.DestinationTableSchema;
                                dr["TableName"] = fileFormatParameter.DestinationTable;

                                string columnName = drC["columnName"].ToString();
                                // Without a header, real fields are renamed Column1, Column2 and
                                // so on. The CSV start and end marker entries keep their marker
                                // names.
                                if (!isFirstRowColumnName &&
                                    !columnName.Equals(Parameter.CSVStartColumnName) &&
                                    !columnName.Equals(Parameter.CSVEndColumnName))
                                {
                                    columnName = "Column" + i.ToString();
                                    i++;
                                }
                                dr["ColumnName"] = columnName;
                                // The marker entries get ColumnSeq 0, so they never become table
                                // columns, but their MappingSeq still records their field
                                // position.
                                int newSeq = int.Parse(drC["seq"].ToString());
                                if (drC["columnName"].ToString().Equals(Parameter.CSVStartColumnName) ||
                                    drC["columnName"].ToString().Equals(Parameter.CSVEndColumnName))
                                {
                                    newSeq = 0;
                                }
                                dr["ColumnSeq"] = newSeq;
                                dr["MappingSeq"] = drC["seq"];
                                dr["MappingDelimiter"] = drC["delimiter"];
                                dr["FullTypeDef"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(columnName, fileFormatParameter) + ")";
                                dr["IsNullableDef"] = "NULL";
                                dr["formatFileType"] = "SQLNVARCHAR";
                                dr["Type"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(columnName, fileFormatParameter) + ")";
                                dr["IsNullable"] = "Y";
                                result.Rows.Add(dr);




                            }
                        }
                        else
                        {

                            // The first line is split by hand on the delimiter string. Each
                            // non-blank field text seen for the first time is stored with its
                            // 1-based position, and every field advances seq. Example:
                            // "Id|Name||Id|Amt" with "|" gives Id=1, Name=2, Amt=5, with seq
                            // ending at 5.
                            int lastIndexOf = -1;
                            string content = line;
                            int seq = 1;
                            lastIndexOf = content.IndexOf(delimiter);
                            while (lastIndexOf > -1)
                            {
                                // The field text is stored untrimmed, so " Name" and "Name" count
                                // as different keys.
                                string columnName = content.Substring(0, lastIndexOf);
                                if (!string.IsNullOrEmpty(columnName.Trim()) &&
                                    !columnNameIndex.ContainsKey(columnName))
                                {
                                    columnNameIndex.Add(columnName, seq);
                                }
                                // 取得字串

                                if (content.Length > lastIndexOf + delimiter.Length)
                                {
                                    content = content.Substring(lastIndexOf + delimiter.Length, content.Length - (lastIndexOf + delimiter.Length));
                                }
                                else
                                {
                                    content = string.Empty;
                                }
                                // 計算用

                                seq++;
                                lastIndexOf = content.IndexOf(delimiter);

                            }

                            // 處理最後一個
                            if (!string.IsNullOrEmpty(content.Trim()))
                            {
                                if (!columnNameIndex.ContainsKey(content))
                                {
                                    columnNameIndex.Add(content, seq);
                                }
                            }

                            // One row is produced per field position from 1 to seq. Recorded
                            // positions get consecutive ColumnSeq values and MappingSeq equal to
                            // the position, and the rest keep the empty name with 0/0. The example
                            // above gives Id(1,1), Name(2,2), two blank rows, then Amt(3,5).
                            result = GenerateColumnsDefineTable();
                            int columnSeq = 1;
                            for (int i = 1; i <= seq; i++)
                            {

                                DataRow dr = result.NewRow();
                                dr["SchemaName"] = fileFormatParameter.DestinationTableSchema;
                                dr["TableName"] = fileFormatParameter.DestinationTable;
                                dr["ColumnName"] = string.Empty;
                                dr["ColumnSeq"] = 0;
                                dr["MappingSeq"] = 0;
                                dr["MappingDelimiter"] = delimiter;

                                // For each position, the dictionary is scanned for the key stored
                                // at that position. At most one key can match, since positions are
                                // unique.
                                foreach (string key in columnNameIndex.Keys)
                                {
                                    if (columnNameIndex[key] == i)
                                    {
                                        string columnName = key;
                                        // Without a header, the generated name uses ColumnSeq, so
                                        // the names stay gap-free even when blank positions sit
                                        // between fields.
                                        if (!isFirstRowColumnName)
                                        {
                                            columnName = "Column" + columnSeq.ToString();
                                        }
                                        dr["ColumnSeq"] = columnSeq;
                                        dr["ColumnName"] = columnName;
                                        dr["MappingSeq"] = i;
                                        columnSeq++;
                                        break;
                                    }
                                }
                                // Blank rows ask GetNvarcharLength about an empty name and get the
                                // default width.
                                dr["FullTypeDef"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(dr["ColumnName"].ToString(), fileFormatParameter) + ")";
                                dr["IsNullableDef"] = "NULL";
                                dr["formatFileType"] = "SQLNVARCHAR";
                                dr["Type"] = "NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(dr["ColumnName"].ToString(), fileFormatParameter) + ")";
                                dr["IsNullable"] = "Y";
                                result.Rows.Add(dr);
                            }
                        }
                    }
                }

            }
            else
            {
                // The file must exist before its header can be read.
                throw new Exception("ERROR-File Not Exists: " + filePath);
            }







            return result;
        }


        /// <summary>
        /// All 20 columns are created without a DataType and so hold strings. Numeric fields like
        /// ColumnSeq and MappingSeq are therefore stored as text, and callers either parse them
        /// with int.Parse or compare them with "0". The names match the TableStructure query output
        /// so the two can be compared.
        /// </summary>
        private static DataTable GenerateColumnsDefineTable()
        {
            DataTable columnsDefine = new DataTable("Columns");
            DataColumn schemaName = new DataColumn("SchemaName");
            DataColumn tableName = new DataColumn("TableName");
            DataColumn columnName = new DataColumn("ColumnName");
            DataColumn columnSeq = new DataColumn("ColumnSeq");
            DataColumn mappingSeq = new DataColumn("MappingSeq");
            DataColumn mappingDelimiter = new DataColumn("MappingDelimiter");
            DataColumn fullTypeDef = new DataColumn("FullTypeDef");
            DataColumn iDDef = new DataColumn("IDDef");
            DataColumn isNullableDef = new DataColumn("IsNullableDef");
            DataColumn formatFileType = new DataColumn("formatFileType");
            DataColumn formatFilePrecision = new DataColumn("formatFilePrecision");
            DataColumn formatFileScale = new DataColumn("formatFileScale");
            DataColumn formatFileLength = new DataColumn("formatFileLength");
            DataColumn isID = new DataColumn("IsID");
            DataColumn isPK = new DataColumn("IsPK");
            DataColumn type = new DataColumn("Type");
            DataColumn precision = new DataColumn("Precision");
            DataColumn scale = new DataColumn("Scale");
            DataColumn isNullable = new DataColumn("IsNullable");
            DataColumn defalut = new DataColumn("Defalut");
            columnsDefine.Columns.Add(schemaName);
            columnsDefine.Columns.Add(tableName);
            columnsDefine.Columns.Add(columnName);
            columnsDefine.Columns.Add(columnSeq);
            columnsDefine.Columns.Add(mappingSeq);
            columnsDefine.Columns.Add(mappingDelimiter);
            columnsDefine.Columns.Add(fullTypeDef);
            columnsDefine.Columns.Add(iDDef);
            columnsDefine.Columns.Add(isNullableDef);
            columnsDefine.Columns.Add(formatFileType);
            columnsDefine.Columns.Add(formatFilePrecision);
            columnsDefine.Columns.Add(formatFileScale);
            columnsDefine.Columns.Add(formatFileLength);
            columnsDefine.Columns.Add(isID);
            columnsDefine.Columns.Add(isPK);
            columnsDefine.Columns.Add(type);
            columnsDefine.Columns.Add(precision);
            columnsDefine.Columns.Add(scale);
            columnsDefine.Columns.Add(isNullable);
            columnsDefine.Columns.Add(defalut);
            return columnsDefine;


        }

        /// <summary>
        /// Create Table
        /// </summary>
        /// <param name="fileFormatParameter"></param>
        /// <returns></returns>
        public static DataTable CreateTable(Parameter fileFormatParameter)
        {
            // A missing or empty file makes this return the empty definition table without running
            // any SQL.
            DataTable result = GenerateColumnsDefineTable();

            string filePath = fileFormatParameter.SourceFileFullName;
            string delimiter = fileFormatParameter.GetDelimiter();
            string tableName = fileFormatParameter.DestinationTable;
            bool recreateTable = fileFormatParameter.RecreateDestinationTable;
            if (System.IO.File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    // This reader only checks that the file has content; GetColumns opens the file
                    // again by itself.
                    if (sr.Peek() > 0)
                    {
                        // GetColumns throws when nothing maps, so a table with rows normally
                        // reaches the CREATE below.
                        result = GetColumns(fileFormatParameter);
                        if (result.Rows.Count > 0)
                        {
                            StringBuilder sql = new StringBuilder(1000);
                            // The CREATE uses schema.table with no database part, so the table is
                            // made in the connection's database.
                            sql.Append("IF NOT EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + tableName + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     CREATE TABLE ").Append(fileFormatParameter.DestinationTableSchema + "." + tableName).Append("(");
                            string columns = string.Empty;
                            // Create Table SQL Add Column
                            foreach (DataRow dr in result.Rows)
                            {
                                // Rows with ColumnSeq 0 are left out. Columns appear in row order,
                                // and each definition is the bracketed name, FullTypeDef, IDDef
                                // and IsNullableDef.
                                if (!dr["ColumnSeq"].ToString().Equals("0"))
                                {
                                    columns = columns
                                         + QuoteSqlIdentifier(dr["ColumnName"].ToString()) + " "
                                         + dr["FullTypeDef"].ToString() + " "
                                         + dr["IDDef"].ToString() + " "
                                         + dr["IsNullableDef"].ToString()
                                         + ",";
                                }

                            }

                            sql.Append(columns);
                            // The trailing comma is cut before the closing parenthesis and END are
                            // added.
                            columns = sql.ToString(0, sql.Length - 1) + @") " + Environment.NewLine + " END ";
                            // if recreateTable is TRUE Then Drop Table First

                            if (recreateTable)
                            {
                                // When recreating, a guarded DROP runs first, so an existing table
                                // is replaced by the newly derived layout.
                                columns = @"IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + tableName + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     DROP TABLE " + fileFormatParameter.DestinationTableSchema + "." + tableName + Environment.NewLine + " END " + // DROP TABLE
                                columns;
                            }
                            // Without recreate, the IF NOT EXISTS guard leaves an existing table
                            // untouched.
                            SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), columns);
                        }
                        else
                        {
                            // Reached only if GetColumns returned an empty table.
                            throw new Exception("ERROR-No matched table or column. please set T_RecreateDestinationTable as true if you want to create new table.");
                        }
                    }
                }
            }
            return result;

        }

        #endregion

        #region BCP Methods

        /// <summary>
        /// The default width is ColumnSchemaNvarcharLength. Any name in IndexColumnNameList,
        /// compared trimmed and case-insensitively, gets IndexColumnNvarcharLength instead. The
        /// string goes straight into NVARCHAR(...), so a setting of 255 yields NVARCHAR(255).
        /// </summary>
        private static string GetNvarcharLength(string columnName, Parameter fileFormatParameter)
        {

            string result = fileFormatParameter.ColumnSchemaNvarcharLength;

            foreach (DataRow dr in fileFormatParameter.IndexColumnNameList.Rows)
            {
                if (columnName.Trim().Equals(dr["columnName"].ToString().Trim(), StringComparison.CurrentCultureIgnoreCase))
                {
                    result = fileFormatParameter.IndexColumnNvarcharLength;
                }
            }
            return result;
        }

        /// <summary>
        /// Generate BCP Format File
        /// </summary>
        /// <param name="fileFormatParameter">Parameter</param>
        /// <returns>Format File Path</returns>
        public static string GenerateFormatFile(Parameter fileFormatParameter)
        {
            // An empty return means no format file was written.
            if (!(fileFormatParameter.UseBulkInsertFormatFile))
            {
                return string.Empty;
            }
            // The file name combines the database, schema and table name with "_Format.fmt".
            string tableName = fileFormatParameter.GetTableNameWithDBAndSchema();
            DataTable tableColumnDefine = GetColumns(fileFormatParameter);
            System.Text.Encoding encoding = fileFormatParameter.GetFileEncoding();
            string inputFile = fileFormatParameter.SourceFileFullName;
            string outputFile = string.Empty;
            // BaseDirectory already ends in a separator, so only a configured folder gets a
            // backslash added.
            if (string.IsNullOrEmpty(fileFormatParameter.BulkInsertFormatFileFolder.Trim()))
            {
                outputFile = AppDomain.CurrentDomain.BaseDirectory + tableName + "_Format.fmt";
            }
            else
            {
                outputFile = fileFormatParameter.BulkInsertFormatFileFolder + "\\" + tableName + "_Format.fmt";
            }
            StringBuilder formatData = new StringBuilder(1000);
            // The file layout supplies one format-file line per field position, including blank
            // positions, so every field of the data file is described.
            DataTable flatFile = SqlResourceHelper.GetFlatFileDelimiter(fileFormatParameter);

            // Columns in each format-file line are tab-separated.
            string tab = "\t";

            // 預設9.0
            formatData.Append("9.0").Append(Environment.NewLine);
            // 欄位數
            formatData.Append(flatFile.Rows.Count).Append(Environment.NewLine);
            // Each later line describes one field: its number, the host type, prefix length 0,
            // length 0, a quoted terminator, the server column order, an empty column name and a
            // collation.
            string rowDelimiter = string.Empty;

            for (int i = 1; i <= flatFile.Rows.Count; i++)
            {

                string delimiter = string.Empty;
                // For UTF-16 files, the delimiter's two-byte code units are reread as single-byte
                // characters in the system default encoding and then escaped. Example: "|" gives
                // bytes 7C 00, which become "|" plus NUL and are written as |\0.
                if (encoding == Encoding.Unicode)
                {
                    delimiter = new string(Encoding.Default.GetChars(Encoding.Unicode.GetBytes(flatFile.Rows[i - 1]["MappingDelimiter"].ToString().ToCharArray()))).Replace("\"", "\\\"").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\0", "\\0");
                }
                else
                {
                    // Quote, tab, CR and NUL are written as backslash escapes so the terminator
                    // fits between the double quotes.
                    delimiter = flatFile.Rows[i - 1]["MappingDelimiter"].ToString().Replace("\"", "\\\"").Replace("\t", "\\t").Replace("\r","\\r").Replace("\0","\\0");
                }
                // The row terminator comes from the file and is used only for the last field.
                rowDelimiter = fileFormatParameter.GetRowDelimiter(fileFormatParameter.SourceFileFullName);
                formatData.Append(i.ToString()).Append(tab);
                formatData.Append((encoding == Encoding.Unicode) ? "SQLNCHAR" : "SQLCHAR").Append(tab);
                formatData.Append("0").Append(tab);
                formatData.Append("0").Append(tab);
                // The last field ends with the row terminator; every other field ends with its own
                // delimiter.
                formatData.Append("\"").Append(i == flatFile.Rows.Count ? rowDelimiter : delimiter).Append("\"").Append(tab);
                // By default the field number is the lookup key. For a CSV without a header whose
                // first layout row is the start marker, the key is one lower.
                int mappingSeq = i;
                if (!fileFormatParameter.UseFirstRowAsColumnName &&
                   fileFormatParameter.FileType.Equals("CSV", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (flatFile.Rows[0]["columnName"].ToString().Equals(Parameter.CSVStartColumnName))
                    {
                        mappingSeq--;
                    }
                }
                bool noColumnSeqDefine = false;
                // The first definition row with a positive ColumnSeq and a matching MappingSeq
                // gives the server column order. Example: a row with ColumnSeq 3 and MappingSeq 5
                // makes field 5 load column 3. If no row matches, 0 is written and the field is
                // skipped.
                for (int j = 0; j < tableColumnDefine.Rows.Count; j++)
                {
                    if (!(int.Parse(tableColumnDefine.Rows[j]["ColumnSeq"].ToString()) <= 0 ||
                    !(int.Parse(tableColumnDefine.Rows[j]["MappingSeq"].ToString()) == mappingSeq)))
                    {
                        noColumnSeqDefine = true;
                        formatData.Append(tableColumnDefine.Rows[j]["ColumnSeq"].ToString()).Append(tab);
                        break;
                    }
                }
                if (!noColumnSeqDefine)
                {
                    formatData.Append("0").Append(tab);
                }
                // The server column name is left empty; the column order written just before
                // decides the target.
                formatData.Append("\"\"").Append(tab);
                formatData.Append("SQL_Latin1_General_CP1_CI_AS").Append(tab);

                formatData.Append(Environment.NewLine);
            }
            // The output path must contain a backslash. Its folder is created when missing.
            if (!System.IO.Directory.Exists(outputFile.Substring(0, outputFile.LastIndexOf("\\"))))
            {
                System.IO.Directory.CreateDirectory(outputFile.Substring(0, outputFile.LastIndexOf("\\")));
            }
            // The file is written in the system default encoding and its path is returned for the
            // load command.
            System.IO.File.WriteAllText(outputFile, formatData.ToString(), Encoding.Default);
            return outputFile;


        }


        /// <summary>
        /// Generate BCP XML Format File
        /// </summary>
        /// <param name="fileFormatParameter">Parameter</param>
        /// <returns>XML File Path</returns>
        public static string GenerateXMLFormatFile(Parameter fileFormatParameter)
        {
            // The XML file always goes to the application base directory as the table name plus
            // "_Format.xml". UseBulkInsertFormatFile and the folder setting are not consulted
            // here.
            string tableName = fileFormatParameter.GetTableNameWithDBAndSchema();
            DataTable tableColumnDefine = GetColumns(fileFormatParameter);
            string delimiter = fileFormatParameter.GetDelimiter();
            System.Text.Encoding encoding = fileFormatParameter.GetFileEncoding();
            string inputFile = fileFormatParameter.SourceFileFullName;
            string outputFile = string.Empty;
            // Generate Format File Path

            outputFile = AppDomain.CurrentDomain.BaseDirectory + tableName + "_Format.xml";

            // The document root is BCPFORMAT with the schema-instance and bulk-load namespace
            // attributes. RECORD holds one FIELD per file field, and ROW holds one COLUMN per
            // definition row.
            XmlDocument xd = new XmlDocument();
            xd.PreserveWhitespace = true;

            XmlNode xmldecl;
            xmldecl = xd.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            xd.AppendChild(xmldecl);
            XmlElement format = xd.CreateElement("BCPFORMAT");
            XmlAttribute formatAttributeSchemaXsi = xd.CreateAttribute("xmlns:xsi");
            formatAttributeSchemaXsi.Value = @"http://www.w3.org/2001/XMLSchema-instance";
            format.Attributes.Append(formatAttributeSchemaXsi);
            XmlAttribute formatAttributeXmlns = xd.CreateAttribute("xmlns");
            formatAttributeXmlns.Value = @"http://schemas.microsoft.com/sqlserver/2004/bulkload/format";
            format.Attributes.Append(formatAttributeXmlns);

            xd.AppendChild(format);
            XmlNode rowData = xd.CreateElement("RECORD");
            XmlNode fields = xd.CreateElement("ROW");

            string tempDelimiter = string.Empty;
            // The same UTF-16 byte reinterpretation as in GenerateFormatFile. Quotes are not
            // escaped here, since XmlDocument escapes attribute values itself.
            if (encoding == Encoding.Unicode)
            {
                tempDelimiter = new string(Encoding.Default.GetChars(Encoding.Unicode.GetBytes(delimiter.ToCharArray()))).Replace("\t", "\\t").Replace("\r", "\\r").Replace("\0", "\\0");
            }
            else
            {
                tempDelimiter = delimiter.Replace("\t", "\\t").Replace("\r", "\\r").Replace("\0", "\\0");
            }
            // The row terminator is written as literal backslash text. The UTF-16 form puts an
            // escaped NUL after CR and after LF.
            string rowDelimiter = @"\r\n";
            if (encoding == Encoding.Unicode)
            {
                rowDelimiter = @"\r\0\n\0";
            }
            // The field count is the number of delimiters in the first line plus one; "A|B|"
            // counts 3. A missing or empty file leaves the count at 0.
            int columnCount = 0;

            // 取得欄位數
            if (System.IO.File.Exists(inputFile))
            {
                using (StreamReader sr = new StreamReader(inputFile))
                {
                    if (sr.Peek() > 0)
                    {

                        string line = sr.ReadLine();
                        int lastIndexOf = -1;
                        string content = line;
                        lastIndexOf = content.IndexOf(delimiter);
                        columnCount++;
                        while (lastIndexOf > -1)
                        {
                            string columnName = content.Substring(0, lastIndexOf);

                            // 取得字串

                            if (content.Length > lastIndexOf + delimiter.Length)
                            {
                                content = content.Substring(lastIndexOf + delimiter.Length, content.Length - (lastIndexOf + delimiter.Length));
                            }
                            else
                            {
                                content = string.Empty;
                            }
                            // 計算用

                            columnCount++;
                            lastIndexOf = content.IndexOf(delimiter);

                        }



                    }
                }

            }

            // Each FIELD gets a 1-based ID, a CharTerm or NCharTerm type, its terminator (the row
            // terminator for the last field) and a fixed collation.
            for (int i = 1; i <= columnCount; i++)
            {
                XmlElement field = xd.CreateElement("FIELD");
                XmlAttribute fieldAttributeId = xd.CreateAttribute("ID");
                fieldAttributeId.Value = i.ToString();
                field.Attributes.Append(fieldAttributeId);
                XmlAttribute fieldAttributeXsiType = xd.CreateAttribute("type", @"http://www.w3.org/2001/XMLSchema-instance");
                fieldAttributeXsiType.Value = (encoding == Encoding.Unicode) ? "NCharTerm" : "CharTerm";

                field.Attributes.Append(fieldAttributeXsiType);
                XmlAttribute fieldAttributeTerminator = xd.CreateAttribute("TERMINATOR");
                fieldAttributeTerminator.Value = i == columnCount ? rowDelimiter : tempDelimiter;

                field.Attributes.Append(fieldAttributeTerminator);
                XmlAttribute fieldAttributeCollation = xd.CreateAttribute("COLLATION");
                fieldAttributeCollation.Value = "SQL_Latin1_General_CP1_CI_AS";

                field.Attributes.Append(fieldAttributeCollation);
                rowData.AppendChild(field);

            }
            // Each COLUMN takes SOURCE from the row's ColumnSeq, along with the column name and
            // the bcp type from formatFileType. Rows with ColumnSeq 0 are written too.
            foreach (DataRow dr in tableColumnDefine.Rows)
            {
                XmlElement column = xd.CreateElement("COLUMN");

                XmlAttribute columnAttributeSOURCE = xd.CreateAttribute("SOURCE");
                columnAttributeSOURCE.Value = dr["ColumnSeq"].ToString().Trim();

                column.Attributes.Append(columnAttributeSOURCE);

                XmlAttribute columnAttributeNAME = xd.CreateAttribute("NAME");
                columnAttributeNAME.Value = dr["ColumnName"].ToString().Trim();

                column.Attributes.Append(columnAttributeNAME);
                XmlAttribute columnAttributeType = xd.CreateAttribute("type", @"http://www.w3.org/2001/XMLSchema-instance");
                columnAttributeType.Value = dr["formatFileType"].ToString().Trim();
                column.Attributes.Append(columnAttributeType);
                fields.AppendChild(column);

                // Appending a node that is already a child moves it, so repeated appends leave one
                // RECORD followed by one ROW. With no definition rows, neither is attached.
                format.AppendChild(rowData);
                format.AppendChild(fields);
            }


            // The file is saved over any existing file at that path, and the path is returned.
            xd.Save(outputFile);
            return outputFile;

        }

        /// <summary>
        /// Create Source table
        /// </summary>
        /// <param name="fileFormatParameter">Parameter</param>
        public static void CreateSourceTableWithColumn(Parameter fileFormatParameter)
        {
            // Runs only when a column list is set. It drops and recreates schema.table with one
            // NVARCHAR NULL column per comma-separated entry.
            if (!string.IsNullOrEmpty(fileFormatParameter.ColumnNameList))
            {
                using (SqlConnection conn = new SqlConnection(SqlResourceHelper.GetConnectionString(fileFormatParameter)))
                {
                    StringBuilder strSQLBuilder = new StringBuilder(1000);
                    strSQLBuilder.Append("IF NOT EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + "') AND type IN(N'U')) \r\n                                     BEGIN \r\n                                     CREATE TABLE ").Append(fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable).Append("(");
                    string[] columns = fileFormatParameter.ColumnNameList.Split(',');
                    for (int i = 0; i < columns.Length; i++)
                    {
                        // Entries are used verbatim, with no trimming or bracket quoting, so each
                        // must already be a valid column definition name as written.
                        string columnSQL = columns[i] + " NVARCHAR(" + SqlResourceHelper.GetNvarcharLength(columns[i], fileFormatParameter) + ") NULL,";
                        strSQLBuilder.Append(Environment.NewLine + columnSQL);
                    }

                    string sql = strSQLBuilder.ToString(0, strSQLBuilder.Length - 1) + @") " + Environment.NewLine + "END ";
                    sql = @"IF EXISTS(SELECT 1 FROM sys.objects WHERE OBJECT_ID = OBJECT_ID(N'" + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + "') AND type IN(N'U')) \r\n                            BEGIN \r\n                            DROP TABLE " + fileFormatParameter.DestinationTableSchema + "." + fileFormatParameter.DestinationTable + Environment.NewLine + " END " + sql;

                    // The DDL runs through Execute on its own connection.
                    SqlResourceHelper.Execute(SqlResourceHelper.GetConnectionString(fileFormatParameter), sql);
                }
            }
        }

        #endregion


        #region ADO.NET Helper
        /// <summary>
        /// Get ConnectionString
        /// </summary>
        /// <param name="fileFormatParameter">Parameter</param>
        /// <returns>ConnectionString</returns>
        public static string GetConnectionString(Parameter fileFormatParameter)
        {
            // The value "SQL Server", compared case-insensitively, selects user and password
            // login; any other value selects integrated security. SQLServerAuthentication must not
            // be null. Example: server db01 and database Stage give "Data Source=db01; Initial
            // Catalog=Stage; Integrated Security=SSPI;".
            string connString = string.Empty;
            DataSet data = new DataSet();
            if (fileFormatParameter.SQLServerAuthentication.Equals("SQL Server", StringComparison.CurrentCultureIgnoreCase))
            {
                // The user and password are inserted as given, so values containing ";" or "="
                // change how the connection string is parsed.
                connString = string.Format(SqlResourceHelper.ConnectionString, fileFormatParameter.DestinationServer, fileFormatParameter.DestinationDB, fileFormatParameter.User, fileFormatParameter.Password);
            }
            else
            {
                connString = string.Format(SqlResourceHelper.SSPIConnectionString, fileFormatParameter.DestinationServer, fileFormatParameter.DestinationDB);
            }
            
            return connString;


        }

        /// <summary>
        /// Check Schema Exists
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="schema">Schema</param>
        /// <returns>Check Result</returns>
        public static bool CheckSchemaExistence(string connectionString, string schema)
        {
            // Returns true when sys.schemas has a row with exactly that name; the name is escaped
            // for the literal.
            bool result = false;
            DataSet ds = ExecuteToDataSet(connectionString, string.Format(checkSchema, EscapeSqlLiteral(schema)));
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                result = true;

            }
            return result;

        }

        /// <summary>
        /// Truncate Table
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="fullTableName">Schema.Table Name</param>
        public static void TruncateTable(string connectionString, string fullTableName)
        {
            // fullTableName is inserted into the statement exactly as given.
            SqlResourceHelper.Execute(connectionString, string.Format(truncateTableSQL, fullTableName));
        }

        /// <summary>
        /// Exec Query.
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="sql">TSQL</param>
        public static void Execute(string connectionString, string sql)
        {
            // Opens a fresh connection per call. The SQL may be a multi-statement batch.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {

                    // A timeout of 0 removes the command time limit, so long DDL or MERGE batches
                    // are not cut off.
                    cmd.CommandTimeout = 0;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Exec Query Return Signle Value
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="sql">TSQL</param>
        /// <returns>Value</returns>
        public static object ExecuteScalar(string connectionString, string sql)
        {
            // Returns the first column of the first row, or null when the query returns no rows.
            object value = null;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandTimeout = 0;
                    value = cmd.ExecuteScalar();

                }
                conn.Close();
            }
            return value;
        }

        /// <summary>
        /// Exec Query Use DataReader
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="sql">TSQL</param>
        /// <returns>DataReader</returns>
        public static SqlDataReader ExecuteReader(string connectionString, string sql)
        {
            // The connection is not disposed here. CommandBehavior.CloseConnection makes closing
            // the reader close the connection, so the caller must close or dispose the returned
            // reader.
            SqlDataReader reader = null;
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandTimeout = 0;
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing fails, the connection is closed before rethrowing, since
                // no reader exists to close it later.
                conn.Close();
                throw;
            }
            return reader;
        }

        /// <summary>
        /// Exec Query use DataAdapter return DataSet
        /// </summary>
        /// <param name="connectionString">ConnectionString</param>
        /// <param name="sql">TSQL</param>
        /// <returns>DataSet</returns>
        public static DataSet ExecuteToDataSet(string connectionString, string sql)
        {
            // Fill opens and closes the connection itself. Each result set becomes a DataTable,
            // and statements without a result set add none.
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                SqlDataAdapter sda = new SqlDataAdapter(sql, conn);
                sda.SelectCommand.CommandTimeout = 0;
                sda.Fill(ds);

            }
            return ds;

        }


        /// <summary>
        /// <remarks>
        /// 用來取得資料列，execute SQL，取得回覆的資料列
        /// </remarks>
        /// </summary>
        /// <param name="connectionString">連線資訊String</param>
        /// <param name="sqlCmd">要執行的SQL語句</param>
        /// <returns>DataSet</returns>
        public static DataSet Import(string connectionString, string sqlCmd)
        {
            // Same behaviour as ExecuteToDataSet.
            return ExecuteToDataSet(connectionString, sqlCmd);
        }

        /// <summary>
        /// Escape a value placed inside a T-SQL string literal
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Escaped value</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each apostrophe for use inside a T-SQL string literal; O'Brien becomes
            // O''Brien. A null stays null, which string.Format renders as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Wrap a name in brackets as a T-SQL delimited identifier
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>Bracketed identifier</returns>
        private static string QuoteSqlIdentifier(string name)
        {
            // Doubles each closing bracket so the name cannot end the identifier early; a]b
            // becomes [a]]b]. A null name becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        #endregion

    }
}
