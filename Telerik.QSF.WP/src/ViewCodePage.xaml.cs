/*
 * Builds a pivot with the source of the current example: one tab for its XAML markup and one for
 * its code-behind, each shown in a CodeViewer. The path comes from the example's ContentType with
 * dots turned into slashes. The XAML is read from the Telerik.Examples.WP resources and the
 * code-behind from this assembly's ExampleCodeFiles folder. A file that cannot be found shows a
 * message and gets no tab, so the pivot can end up with one tab or none.
 */
using Telerik.QSF;
using Telerik.QSF.WP;
using System.Windows.Media;
using System.IO;
using System;
using System.Windows;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace Telerik.QSF.WP
{
    public partial class ViewCodePage : QSFPage
    {
        public ViewCodePage()
        {
            InitializeComponent();
            
            this.LoadCodeFiles();
        }

        public const string Uri = "/Telerik.QSF.WP;component/Pages/ViewCodePage.xaml";

        private const string CodeFilesUri = "/Telerik.QSF.WP;component/ExampleCodeFiles/";

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return ApplicationBarButtons.Cancel;
            }
        }

        private void LoadCodeFiles()
        {
            ExampleViewModel currentExample = MainViewModel.Instance.SelectedExamples.CurrentExample;

            // For example, a ContentType of "A.B.C" becomes "A/B/C", which gives
            // "Telerik.Examples.WP;component/A/B/C.xaml" and
            // "/Telerik.QSF.WP;component/ExampleCodeFiles/A/B/C.xaml.cs".
            string exampleFileName = currentExample.ContentType.Replace(".", "/");

            this.codeFilesPivot.Title = exampleFileName + " - View Code";

            // The order of these calls sets the tab order: XAML first, then C#.
            this.AddPivotItem("Telerik.Examples.WP;component/" + exampleFileName + ".xaml", ".xaml");

            this.AddPivotItem(CodeFilesUri + exampleFileName + ".xaml.cs", ".cs");

            this.ReportCodeViewed(MainViewModel.Instance.SelectedExamples.CurrentExample.Key);
        }

        private void ReportCodeViewed(string Control)
        {
        }

        private void AddPivotItem(string path, string extension)
        {
            StreamResourceInfo info = Application.GetResourceStream(new System.Uri(path, UriKind.RelativeOrAbsolute));
            // GetResourceStream returns null when no resource exists at the path. The message
            // names that path, and the other file is still tried.
            if (info == null)
            {
                MessageBox.Show("Failed to load code for:\r\n" + path);
                return;
            }

            PivotItem exampleCodeTabItem = new PivotItem();
            // The extension serves both as the tab header and as the language hint passed to
            // LoadCode.
            exampleCodeTabItem.Header = extension;

            CodeViewer viewer = new CodeViewer();
            viewer.FontSize = 18;
            viewer.FontFamily = new FontFamily("Courier New");

            // Disposing the reader also closes the resource stream once the text has been read.
            using (StreamReader reader = new StreamReader(info.Stream))
            {
                string content = reader.ReadToEnd();
                viewer.LoadCode(content, extension);
            }

            exampleCodeTabItem.Content = viewer;
            this.codeFilesPivot.Items.Add(exampleCodeTabItem);
        }
    }
}
