/*
 * A window that lists the underlying data of chart cells in a ListView. Initialize asks each cell
 * detail for a row and for the columns it uses, builds a DataTable from their union, and creates a
 * matching GridView column for each table column. The window's own presenter leaves a single
 * button captioned OK.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SydeMex.CyriTia.WPF.Common;
using System.Data;

namespace SydeMex.CyriTia.WPF.Chart
{
    public partial class UnderlyingDataWindow : Window
    {
        /// <summary>
        /// Built by Initialize and used as the ListView's data context.
        /// </summary>
        DataTable table;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UnderlyingDataWindow()
        {
            InitializeComponent();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Initialize(IList<TChartCellDetails> data)
        {
            // With no details, the window shows no columns and no rows.
            if (data.Count == 0)
                return;
            var measColumns = new Dictionary<string, string>();
            var dimColumns = new Dictionary<string, string>();
            var rows = new List<Dictionary<string, object>>();
            foreach (var d in data)
            {
                Dictionary<string, object> row;
                // The two dictionaries are shared across all details and map a column key to its
                // caption, so they gather the union of columns; each row is keyed by those same
                // keys.
                d.MakeUnderlyingData(measColumns, dimColumns, out row);
                rows.Add(row);
            }
            table = new DataTable();
            // Dimension columns come first as strings, then measure columns as doubles; cells a
            // row leaves unset stay DBNull.
            foreach(var c in dimColumns)
            {
                var col = new DataColumn(c.Key, typeof(string));
                col.Caption = c.Value;
                table.Columns.Add(col);
            }
            foreach (var c in measColumns)
            {
                var col = new DataColumn(c.Key, typeof(double));
                col.Caption = c.Value;
                table.Columns.Add(col);
            }
            foreach(var r in rows)
            {
                var row = table.NewRow();
                foreach (var kvp in r)
                {
                    row[kvp.Key] = kvp.Value;
                }
                table.Rows.Add(row);
            }
            for (int i = 0; i < table.Columns.Count; i++)
            {
                // Renaming the columns to their indexes ("0", "1", …) keeps binding paths
                // independent of the key text, while the caption still supplies the header.
                table.Columns[i].ColumnName = i.ToString();
                var gridCol = new GridViewColumn();
                gridCol.DisplayMemberBinding = new Binding(table.Columns[i].ColumnName);
                gridCol.Header = table.Columns[i].Caption;
                GridView.Columns.Add(gridCol);
            }
            // A pathless Binding binds ItemsSource to the DataContext itself, so the ListView
            // shows the table's rows through its default view.
            Binding binding = new Binding();
            listViewMain.DataContext = table;
            listViewMain.SetBinding(ListView.ItemsSourceProperty, binding);

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void  DialogWindowPresenter_CancelClick(object sender, EventArgs e)
        {
            Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With the OK button collapsed, the cancel button is captioned OK and becomes the only
            // way to dismiss the window.
            dlgWinPresenter.btCancel.Content = "OK";
            dlgWinPresenter.OkButtonVisibility = Visibility.Collapsed;
        }
    }
}
