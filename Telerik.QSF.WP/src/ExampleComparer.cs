/*
 * Orders example view models by header text for List.Sort, and negates the result for descending
 * order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows;
using Telerik.QSF.WP.Helpers;

namespace Telerik.QSF.WP
{
    public class ExampleComparer : IComparer<ExampleViewModel>
    {
        private SortOrder order;

        public ExampleComparer(SortOrder order)
        {
            this.order = order;
        }

        public int Compare(ExampleViewModel x, ExampleViewModel y)
        {
            // String.CompareTo is culture-sensitive. Comparing "Chart" with "Gauge" gives a
            // negative value, and descending order makes it positive so "Gauge" comes first. Any
            // order other than Descending, None included, sorts ascending.
            int compareResult = x.HeaderText.CompareTo(y.HeaderText);

            if (order == SortOrder.Descending)
            {
                compareResult *= -1;
            }

            return compareResult;
        }
    }
}
