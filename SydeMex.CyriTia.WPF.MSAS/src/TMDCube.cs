using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AnalysisServices.AdomdClient;

namespace SydeMex.CyriTia.WPF.MSAS
{
    /// <summary>
    /// A cube of an Analysis Services server (or a local cube file) read through ADOMD.NET.
    /// Activating it connects with ConnectionString and reads the dimensions, hierarchies,
    /// levels, members and measures of CubeName; the cell values are asked of the server.
    /// </summary>
    public class TMDCube : TCyriTia, IMSASConnectionInfoProvider
    {
        private string fConnectionString = "";
        private string fCubeName = "";
        internal AdomdConnection fConnection;
        /// <summary>Server unique names of the cube members, both ways.</summary>
        internal Dictionary<TCubeMember, string> fMemberNames = new Dictionary<TCubeMember, string>();
        internal Dictionary<string, TCubeMember> fMembersByName = new Dictionary<string, TCubeMember>();

        /// <summary>
        /// The ADOMD.NET connection string, e.g. "Data Source=server;Catalog=database" or
        /// "Data Source=C:\path\file.cub". Changing it closes an active cube.
        /// </summary>
        public string ConnectionString
        {
            get { return fConnectionString; }
            set
            {
                if (value == fConnectionString) return;
                Active = false;
                fConnectionString = value ?? "";
            }
        }

        /// <summary>The name of the cube in the database. Changing it closes an active cube.</summary>
        public string CubeName
        {
            get { return fCubeName; }
            set
            {
                if (value == fCubeName) return;
                Active = false;
                fCubeName = value ?? "";
            }
        }

        internal override string GetProductID()
        {
            return "SydeMex.CyriTia.WPF.MSAS";
        }

        protected override void SetActive(bool Value)
        {
            if (Value)
            {
                if (string.IsNullOrEmpty(fConnectionString))
                    throw new InvalidOperationException("TMDCube: the ConnectionString is not set.");
                if (string.IsNullOrEmpty(fCubeName))
                    throw new InvalidOperationException("TMDCube: the CubeName is not set.");
                AdomdConnection conn = new AdomdConnection(fConnectionString);
                conn.Open();
                try
                {
                    ReadMetadata((schema, hierarchy) => Schema(conn, schema, hierarchy));
                }
                catch
                {
                    conn.Close();
                    ClearMetadata();
                    throw;
                }
                fConnection = conn;
            }
            else
            {
                if (fConnection != null) fConnection.Close();
                fConnection = null;
                ClearMetadata();
            }
            FActive = Value;
        }

        private DataTable Schema(AdomdConnection conn, string schema, string hierarchy)
        {
            AdomdRestrictionCollection r = new AdomdRestrictionCollection();
            r.Add("CUBE_NAME", fCubeName);
            if (hierarchy != null) r.Add("HIERARCHY_UNIQUE_NAME", hierarchy);
            return conn.GetSchemaDataSet(schema, r).Tables[0];
        }

        /// <summary>
        /// A command for an MDX statement on the open connection (the cube must be active).
        /// </summary>
        internal AdomdCommand Command(string mdx)
        {
            if (fConnection == null)
                throw new InvalidOperationException("TMDCube: the cube is not active.");
            return new AdomdCommand(mdx, fConnection);
        }

        private void ClearMetadata()
        {
            FDimensions.Clear();
            fMeasures.Clear();
            FLevelsList.Clear();
            fMemberNames.Clear();
            fMembersByName.Clear();
        }

        /// <summary>Takes the metadata the schema rowsets give (see TMDSchemaReader).</summary>
        internal void ReadMetadata(Func<string, string, DataTable> schema)
        {
            ClearMetadata();
            TMDSchemaReader r = new TMDSchemaReader();
            r.Read(schema);
            foreach (TCubeMeasure m in r.Measures)
            {
                m.Init(this);
                fMeasures.Add(m);
            }
            foreach (TCubeDimension d in r.Dimensions)
            {
                d.Init(this);
                FDimensions.Add(d);
            }
            RebuildLevelsList();
            fMemberNames = r.MemberNames;
            fMembersByName = r.MembersByName;
        }

        /// <summary>
        /// Shows the connection dialog; when confirmed, the cube is closed and takes the chosen
        /// connection string and cube name (the caller then activates it again).
        /// </summary>
        public bool ShowConnectionDialog()
        {
            TMDConnectionDialog dlg = new TMDConnectionDialog(fConnectionString, fCubeName);
            if (dlg.ShowDialog() != true) return false;
            ConnectionString = dlg.ConnectionString;
            CubeName = dlg.CubeName;
            return true;
        }
    }
}
