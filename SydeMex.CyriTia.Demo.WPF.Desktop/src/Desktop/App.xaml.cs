using System.Windows;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop
{
    /// <summary>
    /// The Desktop demo: every example works on the Northwind cube of CubeProvider, which the first
    /// example to run opens.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            Example.Cube = new CubeProvider().Cube;
            Example.OpenCube = Common.Helper.InitCube;
            base.OnStartup(e);
        }
    }
}
