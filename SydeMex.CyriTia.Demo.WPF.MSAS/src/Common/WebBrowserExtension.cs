/*
 * Lets a WebBrowser show a description page, either through a direct call to ShowDescriptionFile
 * or by setting the DescriptionFile attached property, whose change callback passes the new value
 * to that method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    public static class WebBrowserExtension
    {
        public static readonly DependencyProperty DescriptionFileProperty =
        DependencyProperty.RegisterAttached("DescriptionFile",
        typeof(string), typeof(WebBrowserExtension),
        new UIPropertyMetadata(null, DescriptionFilePropertyChanged));        

        public static string GetDescriptionFile(DependencyObject obj)
        {
            return (string)obj.GetValue(DescriptionFileProperty);
        }

        public static void SetDescriptionFile(DependencyObject obj, string value)
        {
            obj.SetValue(DescriptionFileProperty, value);
        }

        /// <summary>
        /// If the property is set on something other than a WebBrowser, the cast yields null and
        /// ShowDescriptionFile returns at its null check.
        /// </summary>
        public static void DescriptionFilePropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {           
            (obj as WebBrowser).ShowDescriptionFile(e.NewValue as string);
        }

        public static void ShowDescriptionFile(this WebBrowser browser,
            string descriptionFile)
        {                    
            if (browser == null)
                    return;

            // A null name leaves the browser showing what it had.
            if (descriptionFile != null)
            {
                // Names ending in aspx are used as full addresses. Any other name is a file in the
                // html folder under the current directory, loaded only if it exists:
                // mountly_sales.htm becomes <current directory>\html\mountly_sales.htm.
                if (descriptionFile.EndsWith("aspx"))
                    browser.Source = new Uri(descriptionFile);
                else
                {
                    string path = Path.Combine(Environment.CurrentDirectory,
                        "html", descriptionFile);
                    if (File.Exists(path))
                        browser.Source = new Uri(path);
                }
            }            
        }       
    }
}
