/*
 * Helpers for the demo shell: a fixed start-page tab that shows an HTML page, selection of a tree
 * item from code, and an attached property that points a WebBrowser at a description file. The
 * start page and the attached property both go through ShowDescriptionFile. It maps a file name to
 * a page under the local html folder or, for names ending in aspx, uses the name directly as a
 * URI.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common {
    using System;
    using System.Data;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using SydeMex.CyriTia;
    using SydeMex.CyriTia.Aggregates;
    using SydeMex.CyriTia.Charting;
    using SydeMex.CyriTia.Charting.Annotation;
    using SydeMex.CyriTia.Charting.Primitives;
    using SydeMex.CyriTia.Charting.PropertyGrid;
    using SydeMex.CyriTia.Charting.PropertyGrid.Annotation;
    using SydeMex.CyriTia.Charting.PropertyGrid.Prop;
    using SydeMex.CyriTia.Charting.PropertyGrid.Series2D;
    using SydeMex.CyriTia.Charting.PropertyGrid.Series3D;
    using SydeMex.CyriTia.Charting.Series2D;
    using SydeMex.CyriTia.Charting.Series3D;
    using SydeMex.CyriTia.Common;
    using SydeMex.CyriTia.Common.StiExtentions;
    using SydeMex.CyriTia.Editors;
    using SydeMex.CyriTia.Export;
    using SydeMex.CyriTia.Sorting;
    using SydeMex.CyriTia.Utils;
    using SydeMex.CyriTia.WPF;
    using SydeMex.CyriTia.WPF.Common;
    using SydeMex.CyriTia.WPF.Controls;
    using SydeMex.CyriTia.WPF.Desktop;
    using SydeMex.CyriTia.WPF.Grid;
    using SydeMex.CyriTia.WPF.UI;
    
    
    internal class StartPageTabItem : CloseableTabItem {
        
        public StartPageTabItem() {
            this.Loaded += new System.Windows.RoutedEventHandler(StartPageTabItem_Loaded);
        }
        
        /// <summary>
        /// Content is created on load, and ClosingEnabled is turned off so the start page cannot be
        /// closed.
        /// </summary>
        private void StartPageTabItem_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            this.Header = "Start Page";
            ClosingEnabled = false;
            var browser = new System.Windows.Controls.WebBrowser();
            string startPage = (string)System.Windows.Application.Current.Resources["StartPageHtml"];
            WebBrowserExtension.ShowDescriptionFile(browser, startPage);
            this.Content = browser;
        }
    }
    
    public static class TreeViewExtension {
        
        public static bool SetSelectedItem(this System.Windows.Controls.TreeView treeView, object item) {
            return SetSelected(treeView, item);
        }
        
        /// <summary>
        /// Depth-first search through generated containers: the item is selected if its container
        /// is a direct child, otherwise each child container is searched in turn. Items without
        /// generated containers, such as those under collapsed nodes, give null and are skipped, so
        /// the result can be false for an existing item.
        /// </summary>
        private static bool SetSelected(System.Windows.Controls.ItemsControl parent, object child) {
            if (parent == null || child == null)
                return false;

            var childNode = parent.ItemContainerGenerator.ContainerFromItem(child) as System.Windows.Controls.TreeViewItem;
            if (childNode != null) {
                childNode.Focus();
                // Returns the assigned value, true.
                return childNode.IsSelected = true;
            }

            if (parent.Items.Count > 0) {
                foreach (object childItem in parent.Items) {
                    var childControl = parent.ItemContainerGenerator.ContainerFromItem(childItem) as System.Windows.Controls.ItemsControl;
                    if (SetSelected(childControl, child))
                        return true;
                }
            }
            return false;
        }
    }
    
    public static class WebBrowserExtension {
        
        /// <summary>
        /// Attached string property; each change calls DescriptionFilePropertyChanged, so setting
        /// it in XAML loads the page.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DescriptionFileProperty =
            System.Windows.DependencyProperty.RegisterAttached("DescriptionFile", typeof(string), typeof(WebBrowserExtension),
                new System.Windows.UIPropertyMetadata(null, DescriptionFilePropertyChanged));
        
        public static string GetDescriptionFile(System.Windows.DependencyObject obj) {
            return (string)obj.GetValue(DescriptionFileProperty);
        }
        
        public static void SetDescriptionFile(System.Windows.DependencyObject obj, string value) {
            obj.SetValue(DescriptionFileProperty, value);
        }
        
        public static void DescriptionFilePropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e) {
            // A target that is not a WebBrowser, or a value that is not a string, becomes null and
            // is ignored.
            ShowDescriptionFile(obj as System.Windows.Controls.WebBrowser, e.NewValue as string);
        }
        
        public static void ShowDescriptionFile(this System.Windows.Controls.WebBrowser browser, string descriptionFile) {
            if (browser == null)
                return;
            if (descriptionFile == null)
                return;

            // Such names must be absolute URIs, because new Uri(string) throws on relative ones.
            if (descriptionFile.EndsWith("aspx")) {
                browser.Source = new System.Uri(descriptionFile);
                return;
            }

            // For example, "start.htm" resolves to html\start.htm under the current directory; a
            // missing file leaves Source unchanged.
            string path = System.IO.Path.Combine(System.Environment.CurrentDirectory, "html", descriptionFile);
            if (System.IO.File.Exists(path))
                browser.Source = new System.Uri(path);
        }
    }
}
