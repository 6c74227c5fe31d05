/*
 * Shows the description of the current example. On construction it takes the current example from
 * MainViewModel, passes its key to a reporting hook, and loads its description into infoViewer as
 * ".txt" text. The app bar offers only Cancel.
 */
using Telerik.QSF;
using Telerik.QSF.WP;
using System.ComponentModel;

namespace Telerik.QSF.WP
{
    public partial class ExampleInfoPage : QSFPage
    {
        public ExampleInfoPage()
        {
            InitializeComponent();

            this.LoadExampleInfo();
        }

        public const string ExampleInfoPageUri = "/Telerik.QSF.WP;component/Pages/ExampleInfoPage.xaml";

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return ApplicationBarButtons.Cancel;
            }
        }

        /// <summary>
        /// Runs inside the constructor, so a null CurrentExample throws while the page is being
        /// created.
        /// </summary>
        private void LoadExampleInfo()
        {
            this.ReportInfoViewed(MainViewModel.Instance.SelectedExamples.CurrentExample.Key);

            ExampleViewModel currentExample = MainViewModel.Instance.SelectedExamples.CurrentExample;

            this.infoViewer.LoadCode(currentExample.Description, ".txt");
        }

        private void ReportInfoViewed(string key)
        {
        }
    }
}
