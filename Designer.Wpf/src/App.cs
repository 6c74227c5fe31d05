/*
 * Starts a WPF application that opens a report designer or a report viewer. Startup first applies
 * settings from an optional Options.xml next to the executable and turns on loading of extra
 * database adapters. It then loads a report template or a rendered document from the first
 * command-line argument, chosen by its file extension. The showDocument flag then picks between
 * the viewer and the designer.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Wpf;
using Stimulsoft.Report.WpfDesign;
using Stimulsoft.Report.Helper;

namespace Designer.Wpf
{
    public class App : Application
    {
        /// <summary>
        /// Runs when Run is called from Main; all windows are opened here.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The password prompt may be the first window; closing it must not end the program.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // The same report object goes to the viewer or the designer, so with no argument or an
            // unknown extension the designer opens this empty report.
            StiReport report = new StiReport();
            // Set only after a document load returns, so a failed document load leaves it false
            // and falls back to the designer.
            bool showDocument = false;

            try
            {
                #region Options
                //options.xml file must be placed in the same folder as this application
                string optionsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Options.xml");
                // When the file is absent, loading is skipped and the library's default options
                // stay in effect.
                if (File.Exists(optionsFile))
                {
                    // The using block disposes the stream as soon as the options have been read.
                    using (Stream stream = new FileStream(optionsFile, FileMode.Open))
                        StiOptionsHelper.LoadOptions(stream);
                }
                #endregion

                #region Enable options
                //Enable support of all DataAdapters.
                StiOptions.Dictionary.DataAdapters.TryToLoadDB2Adapter = true;
                // Each flag only asks the library to try loading that adapter.
                StiOptions.Dictionary.DataAdapters.TryToLoadFirebirdAdapter = true;
                StiOptions.Dictionary.DataAdapters.TryToLoadMySqlAdapter = true;
                StiOptions.Dictionary.DataAdapters.TryToLoadDotConnectUniversalAdapter = true;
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

                #region Load file
                //If command line is specified, loads report from file.
                if (e.Args != null && e.Args.Length > 0)
                {
                    // Only the first argument is used; any further arguments are ignored.
                    string file = e.Args[0];
                    // Lower-casing with the invariant culture lets "REPORT.MRT" match ".mrt"
                    // whatever the user's locale. An extension not listed below matches no case,
                    // so nothing is loaded.
                    string typeFile = Path.GetExtension(file).ToLower(CultureInfo.InvariantCulture);
                    switch (typeFile)
                    {
                        // .mrt and .mrz take the same Load call; both open in the designer.
                        case ".mrt":
                            report.Load(file);
                            break;

                        case ".mrz":
                            report.Load(file);
                            break;

                        case ".mrx":
                            string password = string.Empty;
                            var form = new StiLoadPasswordWindow();
                            form.FileName = file;
                            // ShowDialog returns a nullable bool, so a cancelled or closed dialog
                            // counts as false and the password stays at its initial value.
                            if (form.ShowDialog().GetValueOrDefault())
                            {
                                password = form.Password;
                            }
                            // This load runs even when the dialog was cancelled.
                            report.LoadEncryptedReport(file, password);
                            break;

                        // .mdc, .mdz and .mdx load rendered documents, so they open in the viewer
                        // instead of the designer.
                        case ".mdc":
                            report.LoadDocument(file);
                            showDocument = true;
                            break;

                        case ".mdz":
                            report.LoadDocument(file);
                            showDocument = true;
                            break;

                        case ".mdx":
                            string doc = string.Empty;
                            var formDoc = new StiLoadPasswordWindow();
                            formDoc.FileName = file;
                            if (formDoc.ShowDialog().GetValueOrDefault())
                            {
                                doc = formDoc.Password;
                            }
                            report.LoadEncryptedDocument(file, doc);
                            showDocument = true;
                            break;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Load errors are shown but do not stop startup; execution goes on to the running
                // block below.
                StiExceptionProvider.Show(ex);
            }
            #region Runing

            try
            {
                // Switched back before any main window opens, so closing the viewer or designer
                // ends the program. Under the earlier explicit mode the process would keep running
                // after the window closed.
                ShutdownMode = ShutdownMode.OnLastWindowClose;
                if (showDocument)
                {
                    //Showing in Taskbar
                    StiOptions.Viewer.Windows.ShowInTaskbar = true;

                    //Shows report in WPF GUI
                    report.ShowWithWpf(true);
                }
                else
                {
                    //Showing in Taskbar
                    StiOptions.Designer.ShowDesignerInTaskbar = true;

                    //Select GUI Mode 
                    StiSelectGuiHelper.SelectGui(StiGuiMode.Wpf);

                    //Creates a new form of designer
                    StiWpfDesigner designer = new StiWpfDesigner(report);

                    //Shows designer form
                    designer.Show();
                }
            }
            catch (Exception ex)
            {
                StiExceptionProvider.Show(ex);
            }
            #endregion
        }

        #region Main
        /// <summary>
        /// WPF requires the UI thread to use the single-threaded apartment model.
        /// </summary>
        [STAThread]
        [System.Diagnostics.DebuggerNonUserCode]
        public static void Main()
        {
            App app = new App();
            // Run starts the message loop and raises Startup, which calls OnStartup above.
            app.Run();
        }
        #endregion
    }
}
