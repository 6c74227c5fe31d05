using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AnalysisServices.AdomdClient;
using SydeMex.CyriTia.WPF.Common;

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
                    ReadProperties(conn);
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

        /// <summary>Reads the values of the member properties (info attributes) of the levels having some.</summary>
        private void ReadProperties(AdomdConnection conn)
        {
            foreach (TCubeLevel l in FLevelsList.Where(x => x.InfoAttributes.Count > 0))
            {
                string level = l.Hierarchy.Origin == THierarchyOrigin.hoParentChild ? l.Hierarchy.UniqueName : l.UniqueName;
                CellSet cs;
                using (AdomdCommand c = new AdomdCommand(TMDXBuilder.PropertiesQuery(fCubeName, level, l.InfoAttributes.Select(a => a.UniqueName)), conn))
                    cs = c.ExecuteCellSet();
                foreach (Position p in cs.Axes[1].Positions)
                {
                    TCubeMember m;
                    MemberPropertyCollection values = p.Members[0].MemberProperties;
                    if (!fMembersByName.TryGetValue(p.Members[0].UniqueName, out m)) continue;
                    m.FAttributeValues = new Dictionary<string, string>();
                    for (int i = 0; i < l.InfoAttributes.Count && i < values.Count; i++)
                        m.FAttributeValues[l.InfoAttributes[i].DisplayName] = Convert.ToString(values[i].Value);
                }
            }
        }

        /// <summary>The server's URL and drillthrough actions on the address's cell (none while the cube is closed); calculated members, which the server does not know, are left out of the cell.</summary>
        internal override List<TCubeAction> GetCubeActions(ICubeAddress Address)
        {
            if (fConnection == null) return new List<TCubeAction>();
            // Only members the server knows (not calculated or group members) make the coordinate.
            List<string> tuple = Address.FLevelsAndMembers.Values.Where(m => m.FCubeMember != null && fMemberNames.ContainsKey(m.FCubeMember))
                .Select(m => fMemberNames[m.FCubeMember]).ToList();
            if (Address.Measure != null && !Address.Measure.IsCalculated) tuple.Add(Address.Measure.UniqueName);
            AdomdRestrictionCollection r = new AdomdRestrictionCollection();
            r.Add("CUBE_NAME", fCubeName);
            r.Add("COORDINATE", "(" + string.Join(", ", tuple) + ")");
            r.Add("COORDINATE_TYPE", 6); // MDACTION_COORDINATE_CELL
            return TMDSchemaReader.Actions(fConnection.GetSchemaDataSet("MDSCHEMA_ACTIONS", r).Tables[0]);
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
