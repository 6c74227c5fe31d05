/*
 * A search box over the application's examples. Pressing Enter with text applies an
 * ExampleSearchFilter to a grouped ExamplesDataSource, binds that source to the results list and
 * stores the string on MainViewModel, where InitializeData reads it back. ManageInfoMessages
 * switches between the no-results message, the results list and the search hint, based on the item
 * count and whether the box has text. Typing alone never searches, and emptying the box only
 * updates the messages. Picking a result sets continuum transition properties on the current page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Telerik.QSF.WP
{
    public partial class ExampleSearchControl : UserControl
    {
        public const string NO_RESULTS_MESSAGE = "No search results matching the input string have been found.";
        public const string SEARCH_INFO = "";
        /// <summary>
        /// Mirrors matchesList visibility, so ManageInfoMessages writes Visibility only when it
        /// changes. Starts false to match the list collapsed in the constructor.
        /// </summary>
        private bool listBoxVisible = false;
        private ExamplesDataSource dataSource;

        public ExampleSearchControl()
        {
            InitializeComponent();

            this.dataSource = new ExamplesDataSource() { ShowGroups = true };
            this.matchesList.Visibility = Visibility.Collapsed; 
            this.txtSearchResultsInfo.Opacity = 0;
            this.txtSearchInfo.IsHitTestVisible = false;
            this.txtSearchResultsInfo.IsHitTestVisible = false;
            this.txtSearchInfo.Opacity = 1;
            this.clearButton.Click += OnClearButtonClick;
            this.searchBox.TextChanged += OnSearchBox_TextChanged;

            this.txtSearchResultsInfo.Text = NO_RESULTS_MESSAGE;
            this.txtSearchInfo.Text = SEARCH_INFO;

            this.InitializeData();
        }

        public void FocusSearch()
        {
            if (this.searchBox != null)
            {
                this.searchBox.Focus();
            }
        }

        /// <summary>
        /// Restores a stored search before loading data. The filter is set and the list bound only
        /// when a string is stored; with none, the list stays unbound until the first search.
        /// SetData runs after the filter is assigned, and the messages are then chosen for that
        /// state.
        /// </summary>
        private void InitializeData()
        {
            if (!string.IsNullOrEmpty(MainViewModel.Instance.PreviousSearchString))
            {
                this.dataSource.Filter = new ExampleSearchFilter(MainViewModel.Instance.PreviousSearchString);
                this.searchBox.Text = MainViewModel.Instance.PreviousSearchString;
                this.matchesList.ItemsSource = this.dataSource;
            }

            this.dataSource.SetData(MainViewModel.Instance.Examples);
            this.ManageInfoMessages();
        }

        private void PerformSearch()
        {
            // Each search replaces the filter on the same source. ItemsSource is assigned only on
            // the first search, and later searches change only the filter. The item count is read
            // right after, and the string is saved for the next InitializeData.
            this.dataSource.Filter = new ExampleSearchFilter(this.searchBox.Text);

            if (this.matchesList.ItemsSource == null)
            {
                this.matchesList.ItemsSource = this.dataSource;
            }

            MainViewModel.Instance.PreviousSearchString = this.searchBox.Text;
            this.ReportSearchPerformed(this.searchBox.Text, this.matchesList.Items.Count);
        }

        private void ReportSearchPerformed(string SearchString, int NumResults)
        {
        }

        private void ManageInfoMessages()
        {
            // Three states. Text with no matches, such as "xyz" giving 0 items, shows the
            // no-results text and hides the list. Text with matches hides both texts and shows the
            // list. Empty text shows the hint and hides the list whatever the count.
            if (this.matchesList.Items.Count == 0 && !string.IsNullOrEmpty(this.searchBox.Text))
            {
                this.txtSearchResultsInfo.Opacity = 1;
                this.txtSearchInfo.Opacity = 0;
                if (listBoxVisible == true)
                {
                    listBoxVisible = false;
                    this.matchesList.Visibility = Visibility.Collapsed;
                }   
            }
            else if(this.matchesList.Items.Count != 0 && !string.IsNullOrEmpty(this.searchBox.Text))
            {
                this.txtSearchResultsInfo.Opacity = 0;
                this.txtSearchInfo.Opacity = 0;
                if (listBoxVisible == false)
                {
                    listBoxVisible = true;
                    this.matchesList.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.txtSearchResultsInfo.Opacity = 0;
                this.txtSearchInfo.Opacity = 1;
                if (listBoxVisible == true)
                {
                    listBoxVisible = false;
                    this.matchesList.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Only an emptied box is handled, which returns the control to the hint state. Non-empty
        /// text waits for Enter.
        /// </summary>
        void OnSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.searchBox.Text))
            {
                this.ManageInfoMessages();
            }
        }

        private void OnClearButtonClick(object sender, RoutedEventArgs e)
        {
            this.searchBox.Text = string.Empty;
            this.searchBox.Focus();
            this.ManageInfoMessages();
        }

        /// <summary>
        /// Enter with empty text does nothing. Otherwise it searches, refreshes the messages from
        /// the new count, then moves focus to the results list.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Enter)
            {
                if (!string.IsNullOrEmpty(this.searchBox.Text))
                {
                    this.PerformSearch();
                    this.ManageInfoMessages();
                    this.matchesList.Focus();
                }
            }
        }

        /// <summary>
        /// Gives the current page a continuum transition. Its continuum element is the selected
        /// result's container, and its header element is HeaderElement.
        /// </summary>
        private void matchesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MainViewModel.Instance.CurrentPage.SetValue(RadTransitionControl.TransitionProperty, new RadContinuumTransition());
            MainViewModel.Instance.CurrentPage.SetValue(RadContinuumAnimation.ContinuumElementProperty, this.matchesList.ItemContainerGenerator.ContainerFromItem(this.matchesList.SelectedItem));
            MainViewModel.Instance.CurrentPage.SetValue(RadContinuumAnimation.HeaderElementProperty, this.HeaderElement);
        }
    }
}
