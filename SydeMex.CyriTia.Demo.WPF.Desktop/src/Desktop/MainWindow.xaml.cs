/*
 * Main desktop window that loads its XAML layout, then gives the content control the shared
 * helper's tree-building method as its callback.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using SydeMex.CyriTia.WPF.Grid;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.CyriTia.WPF.Chart;

namespace SydeMex.CyriTia.Demo.WPF.Desktop
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // This assignment must follow InitializeComponent, which is what sets the named
            // content field.
            content.TreeItemsBuilder = Common.Helper.BuildTreeItems;
        }
    }
}
