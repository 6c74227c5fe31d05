/*
 * Decides whether an example matches a search text. It looks for the text as a substring of the
 * example's header or tags, then of its owning group's header or tags. Matching ignores case
 * unless case sensitivity is requested.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows;
using Telerik.QSF.WP.Helpers;

namespace Telerik.QSF.WP
{
    public class ExampleSearchFilter : IFilter
    {
        private string matchPattern;
        private bool caseSensitive;
        
        public ExampleSearchFilter(string text)
            : this(text, false)        
        {
        }

        public ExampleSearchFilter(string text, bool caseSensitive)
        {
            this.matchPattern = text;
            this.caseSensitive = caseSensitive;
        }
        
        public bool Filter(object instance)
        {
            // A null or empty pattern accepts every instance, even ones that are not examples.
            if (string.IsNullOrEmpty(this.matchPattern))
            {
                return true;
            }
            
            ExampleViewModel model = instance as ExampleViewModel;

            if (model == null)
            {
                return false;
            }

            if (this.FilterExample(model))
            {
                return true;
            }

            // Falls back to the owner, so every example of a group whose name or tags match is
            // accepted.
            return this.FilterExample(model.Owner);
        }

        private bool FilterExample(ExampleViewModel model)
        {
            string headerText = model.HeaderText;
            string pattern = this.matchPattern;

            if (!this.caseSensitive)
            {
                // ToLower uses the current culture. For example, pattern "Chart" against header
                // "Pie Chart" compares "chart" with "pie chart" and matches.
                headerText = headerText.ToLower();
                pattern = pattern.ToLower();
            }

            if (headerText.Contains(pattern))
            {
                return true;
            }

            // Search in tags...
            foreach (string tag in model.Tags)
            {
                // Each tag is lowered on its own, and the header variable is reused to hold it.
                headerText = this.caseSensitive ? tag : tag.ToLower();
                if (headerText.Contains(pattern))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
