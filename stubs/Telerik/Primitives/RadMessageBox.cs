// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): the message box, shown as a small WPF window
// with a title, message, optional check box and buttons; the closed handler gets the button the user clicked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public static class RadMessageBox
    {
        /// <summary>
        /// The vibrate and horizontalAlignment arguments are ignored in this stub, while the
        /// library vibrates the phone when asked and aligns the box horizontally as given.
        /// </summary>
        public static void Show(string title, MessageBoxButtons buttons, string message = null, string checkBoxContent = null, bool isCheckBoxChecked = false, bool vibrate = true,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment verticalAlignment = VerticalAlignment.Top, Action<MessageBoxClosedEventArgs> closedHandler = null)
        {
            string[] texts = buttons == MessageBoxButtons.OK ? new[] { "ok" } : buttons == MessageBoxButtons.OKCancel ? new[] { "ok", "cancel" } : new[] { "yes", "no" };
            MessageBoxResult[] results = buttons == MessageBoxButtons.OK ? new[] { MessageBoxResult.OK } : buttons == MessageBoxButtons.OKCancel
                ? new[] { MessageBoxResult.OK, MessageBoxResult.Cancel } : new[] { MessageBoxResult.Yes, MessageBoxResult.No };
            ShowWindow(texts, results, title, message, checkBoxContent, isCheckBoxChecked, verticalAlignment, closedHandler);
        }

        public static void Show(IEnumerable<object> buttonsContent, string title, string message = null, string checkBoxContent = null, bool isCheckBoxChecked = false, bool vibrate = true,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment verticalAlignment = VerticalAlignment.Top, Action<MessageBoxClosedEventArgs> closedHandler = null)
        {
            object[] contents = buttonsContent.ToArray();
            ShowWindow(contents, contents.Select(c => MessageBoxResult.None).ToArray(), title, message, checkBoxContent, isCheckBoxChecked, verticalAlignment, closedHandler);
        }

        private static void ShowWindow(object[] contents, MessageBoxResult[] results, string title, string message, string checkBoxContent, bool isChecked,
            VerticalAlignment verticalAlignment, Action<MessageBoxClosedEventArgs> closedHandler)
        {
            var window = new Window { Title = title, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
            }

            var panel = new StackPanel { Margin = new Thickness(12), VerticalAlignment = verticalAlignment };
            panel.Children.Add(new TextBlock { Text = title, FontSize = 24, TextWrapping = TextWrapping.Wrap });
            if (message != null)
            {
                panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
            }

            CheckBox check = checkBoxContent == null ? null : new CheckBox { Content = checkBoxContent, IsChecked = isChecked };
            if (check != null)
            {
                panel.Children.Add(check);
            }

            ButtonBase clicked = null;
            MessageBoxResult result = MessageBoxResult.Cancel;
            var buttonRow = new StackPanel { Orientation = Orientation.Horizontal };
            for (int i = 0; i < contents.Length; i++)
            {
                var button = new Button { Content = contents[i], Margin = new Thickness(4), MinWidth = 80 };
                MessageBoxResult buttonResult = results[i];
                button.Click += (s, e) =>
                {
                    clicked = button;
                    result = buttonResult;
                    window.Close();
                };
                buttonRow.Children.Add(button);
            }

            panel.Children.Add(buttonRow);
            window.Content = panel;
            window.Closed += (s, e) => closedHandler?.Invoke(new MessageBoxClosedEventArgs(clicked, result, check != null && check.IsChecked == true));
            // The box is a separate desktop window here, not an overlay drawn over the current
            // phone page as in the library.
            window.Show();
        }
    }
}
