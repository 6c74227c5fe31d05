using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// About box: the demo title and the name and version of the library that holds the given type.
    /// </summary>
    internal class AboutWindow : Window
    {
        public AboutWindow(Type componentType, string demoTitle)
        {
            AssemblyName library = componentType.Assembly.GetName();
            Title = "About " + demoTitle;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = demoTitle, FontSize = 16, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = library.Name + ", version " + library.Version, Margin = new Thickness(0, 8, 0, 0) });
            // A cancel button closes a dialog by itself.
            panel.Children.Add(new Button { Content = "OK", IsDefault = true, IsCancel = true, MinWidth = 75,
                HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 16, 0, 0) });
            Content = panel;
        }
    }
}
