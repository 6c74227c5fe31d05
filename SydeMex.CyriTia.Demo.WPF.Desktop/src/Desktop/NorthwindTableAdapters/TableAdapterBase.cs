using System.Data;
using System.IO;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>
    /// Fills one table of the Northwind data set from the demo data shipped inside the program
    /// (Data\Northwind.xml, an embedded resource). The file is read once and kept.
    /// </summary>
    public abstract class TableAdapterBase
    {
        internal const string DataResource = "SydeMex.CyriTia.Demo.WPF.Desktop.Data.Northwind.xml";
        static readonly object sync = new object();
        static Northwind source;
        readonly string tableName;

        protected TableAdapterBase(string tableName)
        {
            this.tableName = tableName;
        }

        /// <summary>Replaces the rows of dataTable with this adapter's rows; returns their count.</summary>
        public int Fill(DataTable dataTable)
        {
            DataTable rows = Source.Tables[tableName];
            dataTable.BeginLoadData();
            dataTable.Clear();
            foreach (DataRow row in rows.Rows)
                dataTable.ImportRow(row);
            dataTable.EndLoadData();
            return rows.Rows.Count;
        }

        static Northwind Source
        {
            get
            {
                lock (sync)
                {
                    if (source == null)
                    {
                        Northwind data = new Northwind();
                        using (Stream stream = typeof(Northwind).Assembly.GetManifestResourceStream(DataResource))
                        {
                            if (stream == null)
                                throw new FileNotFoundException("The Northwind demo data is missing from the program.", DataResource);
                            data.ReadXml(stream, XmlReadMode.IgnoreSchema);
                        }
                        source = data;
                    }
                    return source;
                }
            }
        }
    }
}
