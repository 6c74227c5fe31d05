/*
 * Starts the report viewer. On startup it enables a set of optional database data adapters and
 * applies an options file from the executable's folder if one exists. It then opens a viewer
 * window. When a command-line argument is given, the file's extension decides the next step: a
 * report template is loaded and rendered, an already rendered document is only loaded, and either
 * kind of encrypted file first asks for a password. Any exception raised on this path is shown in
 * a dialog instead.
 */
namespace Viewer.Wpf
{
    using System;
    using System.IO;
    using Stimulsoft.Base;
    using Stimulsoft.Report;
    using Stimulsoft.Report.Helper;
    using System.Windows;

    public class App : System.Windows.Application
    {
        #region Methods
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            #region Stimulsoft Options.
            // These flags are set before the options file and any report are loaded, so both of
            // those loads run with them already in place.
            StiOptions.Dictionary.DataAdapters.TryToLoadDB2Adapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadFirebirdAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadMySqlAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadOracleClientAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadOracleODPAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadPostgreSQLAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadSqlCeAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadSQLiteAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadVistaDBAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadUniDirectAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadSybaseADSAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadSybaseASEAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadInformixAdapter = true;
            StiOptions.Dictionary.DataAdapters.TryToLoadEffiProzAdapter = true;
            #endregion

            // Stays null when there is no argument; only the argument branch assigns it.
            StiReport report = null;

            try
            {
                // The options file is looked up in the executable's folder.
                string optionsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OptionsHelper.xml");
                // A missing options file is not an error and the defaults stay. If the file
                // vanishes between this check and the open, FileMode.Open throws and the catch
                // below reports it.
                if (File.Exists(optionsFile))
                {
                    using (Stream str = new FileStream(optionsFile, FileMode.Open))
                        StiOptionsHelper.LoadOptions(str);
                }

                // Only the first argument is used; any further arguments are ignored.
                if (e.Args != null && e.Args.Length> 0)
                {
                    var fileName = e.Args[0];

                    //Create instance of the Report and Load document from file.
                    report = new StiReport();

                    // The extension is lowercased with the invariant culture, so Report.MRT gives
                    // .mrt. A name with no extension gives an empty string, matches no case, and
                    // the viewer then gets an empty report.
                    switch (Path.GetExtension(fileName).ToLower(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        // Template cases render after loading; the document cases further down
                        // call LoadDocument and never render.
                        case ".mrt":
                            report.Load(fileName);
                            report.RenderWithWpf(false);
                            break;

                        case ".mrz":
                            report.Load(fileName);
                            report.RenderWithWpf(false);
                            break;

                        case ".mrx":
                            var outReportPassword = string.Empty;
                            using (var loadForm = new Stimulsoft.Report.StiLoadPasswordForm())
                            {
                                loadForm.FileName = fileName;
                                // If the dialog is cancelled, the password stays empty and loading
                                // is still attempted with it.
                                if (loadForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    outReportPassword = loadForm.Password;
                                }
                            }
                            report.LoadEncryptedReport(fileName, outReportPassword);
                            report.RenderWithWpf(false);
                            break;

                        // Document files are only loaded; no render call follows.
                        case ".mdc":
                            report.LoadDocument(fileName);
                            break;

                        case ".mdz":
                            report.LoadDocument(fileName);
                            break;

                        case ".mdx":
                            string outDocPassword = string.Empty;
                            using (var loadForm = new Stimulsoft.Report.StiLoadPasswordForm())
                            {
                                loadForm.FileName = fileName;
                                if (loadForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    outDocPassword = loadForm.Password;
                                }
                            }
                            report.LoadEncryptedDocument(fileName, outDocPassword);
                            break;
                    }

                    // Reached for every extension, including unmatched ones, so the viewer always
                    // gets the report object created above.
                    var viewer = new StiViewerWindow(report);
                    viewer.Show();
                }
                else
                {
                    // With no argument the viewer opens without a report.
                    var viewer = new StiViewerWindow();
                    viewer.Show();
                }
            }
            catch (Exception ex)
            {
                // Failures from the options file, loading, rendering or the password dialog all
                // end here, and the viewer window created after the failing step is not shown.
                StiExceptionProvider.Show(ex);
            }
        }
        #endregion

        #region Methods.Static
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.STAThreadAttribute()]
        public static void Main() {
            // Main carries the STA attribute, which WPF windows and the Windows Forms password
            // dialog both need. Run starts the dispatcher loop, which then calls OnStartup.
            App app = new App();
            app.Run();
        }
        #endregion
    }
}
