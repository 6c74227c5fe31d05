using System;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using System.Data;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Interaction logic for Drillthrough.xaml
    /// </summary>
    public partial class Drillthrough : Window
    {
        public Drillthrough(System.Data.DataSet ds)
        {
            InitializeComponent();
            Icon = RadarExtensions.GetAppMainWinIcon(this);
            // Only Tables[0] is shown, and its DefaultView becomes the binding source, so a
            // DataSet with no tables throws here.
            DataContext = ds.Tables[0].DefaultView;
            this.Title = RadarUtils.GetResStr("rsDrillthroughResults");
        }

        public static void Show(DataSet ds)
        {
            Drillthrough dt = new Drillthrough(ds);
            dt.Loaded += delegate(Object a, RoutedEventArgs b)
            {
                dt.dialogWindowPresenter1.OkButtonVisibility = Visibility.Collapsed;
                ((Button)dt.dialogWindowPresenter1.btCancel).Content = "OK";
            };
            dt.ShowDialog();
        }

        private void dg_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Replaces the generated column with a template column that keeps the property name,
            // which GenerateElement later uses as the row key.
            MyDataGridTemplateColumn myDataGridTemplateColumn = new MyDataGridTemplateColumn();
            myDataGridTemplateColumn.ColumnName = e.PropertyName;
            myDataGridTemplateColumn.CellTemplate = (DataTemplate)this.FindResource("MyDataTemplate");
            e.Column = myDataGridTemplateColumn;
            e.Column.Header = e.PropertyName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }

    public class MyDataGridTemplateColumn : DataGridTemplateColumn
    {
        string _ColumnName;
        public string ColumnName
        {
            get { return _ColumnName; }
            set { _ColumnName = value; }
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            ContentPresenter cp = (ContentPresenter)base.GenerateElement(cell, dataItem);
            // The presenter built from the cell template gets the raw field value as Content. The
            // cast expects each item to be a DataRowView, as the rows of a DataView are.
            cp.Content = ((DataRowView)dataItem)[ColumnName];
            return cp;
        }
    }

}
