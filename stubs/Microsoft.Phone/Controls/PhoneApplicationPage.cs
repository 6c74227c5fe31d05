// Stand-in for the Windows Phone platform (Microsoft.Phone): a phone page is a WPF Page whose
// application bar is shown under its content.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public partial class PhoneApplicationPage : Page
    {
        public static readonly DependencyProperty ApplicationBarProperty =
            DependencyProperty.Register("ApplicationBar", typeof(IApplicationBar), typeof(PhoneApplicationPage));

        static readonly ControlTemplate PageTemplate = CreateTemplate();

        public PhoneApplicationPage()
        {
            Template = PageTemplate;
            // The query string starts empty here; on the phone it holds the parameters of the
            // navigation URI.
            NavigationContext = new NavigationContext(new Dictionary<string, string>());
        }

        public IApplicationBar ApplicationBar
        {
            get { return (IApplicationBar)GetValue(ApplicationBarProperty); }
            set { SetValue(ApplicationBarProperty, value); }
        }

        public NavigationContext NavigationContext { get; internal set; }

        // Called by PhoneApplicationFrame; pages override them as on the phone.
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }

        static ControlTemplate CreateTemplate()
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var bar = new FrameworkElementFactory(typeof(ContentPresenter));
            bar.SetValue(DockPanel.DockProperty, Dock.Bottom);
            bar.SetBinding(ContentPresenter.ContentProperty, new Binding("ApplicationBar") { RelativeSource = RelativeSource.TemplatedParent });
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding("Content") { RelativeSource = RelativeSource.TemplatedParent });
            dock.AppendChild(bar);
            dock.AppendChild(content);
            return new ControlTemplate(typeof(PhoneApplicationPage)) { VisualTree = dock };
        }
    }
}
