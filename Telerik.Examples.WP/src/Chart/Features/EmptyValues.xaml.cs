/*
 * Reads a bundled CSV of GDP percentages and binds three chart series to it, one per country row.
 * Row 0 holds the years and rows 1 to 3 hold the values, with the first four columns of each row
 * skipped. For each year one GdpData item is made per country, with Percent set only when the cell
 * is non-empty, so blank cells stay unset and appear as gaps in the chart.
 */
using System;

using Microsoft.Phone;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telerik.Examples.WP.Chart.Features
{    
	public partial class EmptyValues : UserControl
	{
        // Variable to store the character used to delimit the data in the file. 
        private readonly char comma = ',';

		public EmptyValues()
		{
			InitializeComponent();

            using (StreamReader reader = new StreamReader(Application.GetResourceStream(new Uri("Chart/Features/EmptyValuesData.csv", UriKind.Relative)).Stream))
            {
                StringBuilder builder = new StringBuilder(reader.ReadToEnd());
                // Dropping carriage returns lets Windows line endings split cleanly on '\n';
                // otherwise the last cell of each row would keep a '\r' and fail to parse.
                builder.Replace("\r", string.Empty);
                string csv = builder.ToString();

                // We will sort the CSV file content in a list.
                string[] rows = csv.Split('\n');
                // The years row decides how many items each list gets; the three data rows are
                // read in step with it.
                IEnumerable<string> yearsRow = rows[0].Split(comma).Skip(4);
                IEnumerator<string> greekRow = rows[1].Split(comma).Skip(4).GetEnumerator();
                IEnumerator<string> italicRow = rows[2].Split(comma).Skip(4).GetEnumerator();
                IEnumerator<string> portugeseRow = rows[3].Split(comma).Skip(4).GetEnumerator();
                List<GdpData> greekList = new List<GdpData>();
                List<GdpData> italicList = new List<GdpData>();
                List<GdpData> portugeseList = new List<GdpData>();

                foreach (var year in yearsRow)
                {
                    // Each data enumerator is advanced once per year so the nth cell pairs with
                    // the nth year.
                    greekRow.MoveNext();
                    GdpData gdpData = new GdpData() { Year = year };

                    if (!string.IsNullOrEmpty(greekRow.Current))
                    {
                        // Invariant culture keeps '.' as the decimal separator whatever the
                        // phone's culture.
                        gdpData.Percent = double.Parse(greekRow.Current, CultureInfo.InvariantCulture);
                    }

                    greekList.Add(gdpData);

                    italicRow.MoveNext();
                    gdpData = new GdpData() { Year = year };

                    if (!string.IsNullOrEmpty(italicRow.Current))
                    {
                        gdpData.Percent = double.Parse(italicRow.Current, CultureInfo.InvariantCulture);
                    }

                    italicList.Add(gdpData);

                    portugeseRow.MoveNext();
                    gdpData = new GdpData() { Year = year };

                    if (!string.IsNullOrEmpty(portugeseRow.Current))
                    {
                        gdpData.Percent = double.Parse(portugeseRow.Current, CultureInfo.InvariantCulture);
                    }

                    portugeseList.Add(gdpData);
                }

                // Series order differs from row order: row 3 feeds series 0, row 1 series 1 and
                // row 2 series 2.
                this.chart.Series[0].ItemsSource = portugeseList;
                this.chart.Series[1].ItemsSource = greekList;
                this.chart.Series[2].ItemsSource = italicList;
            }            
        }
	}
}
