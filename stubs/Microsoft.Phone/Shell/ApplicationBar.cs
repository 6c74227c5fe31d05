// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): the application bar as a WPF
// ToolBar (PhoneApplicationPage shows it under the page). Its icon buttons are tool bar buttons,
// its menu items sit in the tool bar's overflow menu.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public partial class ApplicationBar : ToolBar, IApplicationBar
    {
        readonly ObservableCollection<object> buttons = new ObservableCollection<object>();
        readonly ObservableCollection<object> menuItems = new ObservableCollection<object>();
        bool isMenuEnabled = true;
        Color backgroundColor;

        public ApplicationBar()
        {
            buttons.CollectionChanged += (sender, e) => Rebuild();
            menuItems.CollectionChanged += (sender, e) => Rebuild();
        }

        public IList Buttons => buttons;

        public IList MenuItems => menuItems;

        public new bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsMenuEnabled
        {
            get { return isMenuEnabled; }
            set { isMenuEnabled = value; Rebuild(); }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; Background = new SolidColorBrush(value); }
        }

        void Rebuild()
        {
            Items.Clear();
            // Buttons show text only, without icons, and any number may be added; the phone's bar
            // allows at most four.
            foreach (ApplicationBarMenuItem button in buttons)
                Items.Add(CreateButton(button));
            if (!isMenuEnabled)
                return;
            foreach (ApplicationBarMenuItem item in menuItems)
            {
                var menuButton = CreateButton(item);
                SetOverflowMode(menuButton, OverflowMode.Always);
                Items.Add(menuButton);
            }
        }

        static Button CreateButton(ApplicationBarMenuItem item)
        {
            var button = new Button();
            button.SetBinding(ContentControl.ContentProperty, new Binding("Text") { Source = item });
            button.SetBinding(IsEnabledProperty, new Binding("IsEnabled") { Source = item });
            button.Click += (sender, e) => item.OnClick();
            return button;
        }
    }
}
