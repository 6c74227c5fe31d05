// Stand-in for the Stimulsoft reporting library: global options; each holds the value last set (see StiOptionsHelper).
namespace Stimulsoft.Report
{
    /// <summary>
    /// Only the data adapter, viewer taskbar and designer taskbar options exist here; the library's
    /// StiOptions has many more groups, such as its engine and export options.
    /// </summary>
    public static class StiOptions
    {
        public static class Dictionary
        {
            public static class DataAdapters
            {
                public static bool TryToLoadDB2Adapter { get; set; }
                public static bool TryToLoadFirebirdAdapter { get; set; }
                public static bool TryToLoadMySqlAdapter { get; set; }
                public static bool TryToLoadDotConnectUniversalAdapter { get; set; }
                public static bool TryToLoadOracleClientAdapter { get; set; }
                public static bool TryToLoadOracleODPAdapter { get; set; }
                public static bool TryToLoadPostgreSQLAdapter { get; set; }
                public static bool TryToLoadSqlCeAdapter { get; set; }
                public static bool TryToLoadSQLiteAdapter { get; set; }
                public static bool TryToLoadVistaDBAdapter { get; set; }
                public static bool TryToLoadUniDirectAdapter { get; set; }
                public static bool TryToLoadSybaseADSAdapter { get; set; }
                public static bool TryToLoadSybaseASEAdapter { get; set; }
                public static bool TryToLoadInformixAdapter { get; set; }
                public static bool TryToLoadEffiProzAdapter { get; set; }
            }
        }

        public static class Viewer
        {
            public static class Windows
            {
                public static bool ShowInTaskbar { get; set; }
            }
        }

        public static class Designer
        {
            public static bool ShowDesignerInTaskbar { get; set; }
        }
    }
}
