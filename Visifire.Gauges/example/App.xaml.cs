using System.Windows;

namespace GaugeExample
{
    public partial class App : Application
    {
    }
}
