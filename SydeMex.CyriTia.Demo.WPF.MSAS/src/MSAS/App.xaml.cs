using System.Windows;

namespace SydeMex.CyriTia.Demo.WPF.MSAS
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
    public partial class App
    {
    }
}
