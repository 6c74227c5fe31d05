// Stand-in for the Windows Phone platform: the Silverlight members Application.RootVisual and
// Application.Host that WPF's Application lacks. The root visual is the content of the main window.
using System.Windows.Interop;

namespace System.Windows
{
    public static partial class ApplicationExtensions
    {
        static readonly SilverlightHost host = new SilverlightHost();

        extension(Application app)
        {
            public UIElement RootVisual
            {
                get { return app.MainWindow == null ? null : app.MainWindow.Content as UIElement; }
                set
                {
                    if (app.MainWindow == null)
                        app.MainWindow = new Window { Width = 480, Height = 800 };
                    app.MainWindow.Content = value;
                    app.MainWindow.Show();
                }
            }

            public SilverlightHost Host => host;
        }
    }
}
