using System.Windows;
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia.WPF.MSAS;

namespace SydeMex.CyriTia.Demo.WPF.MSAS
{
    /// <summary>
    /// Main window of the MSAS demo: the example tree, tabs and toolbar over one Analysis Services
    /// cube, which the first example to run connects through Helper.InitCube.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            Example.Cube = new TMDCube();
            Example.OpenCube = Helper.InitCube;
            InitializeComponent();
            content.TreeItemsBuilder = Helper.BuildTreeItems;
        }
    }
}
