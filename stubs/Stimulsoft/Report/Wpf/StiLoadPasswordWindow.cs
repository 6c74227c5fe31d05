// Stand-in for the Stimulsoft reporting library: WPF dialog asking the password of an encrypted file.
using System.Windows;
using System.Windows.Controls;

namespace Stimulsoft.Report.Wpf
{
    public class StiLoadPasswordWindow : Window
    {
        private readonly TextBlock fileName = new TextBlock { Margin = new Thickness(4), TextTrimming = TextTrimming.CharacterEllipsis, MaxWidth = 480 };
        private readonly PasswordBox password = new PasswordBox { Margin = new Thickness(4) };

        public StiLoadPasswordWindow()
        {
            var input = new StackPanel();
            input.Children.Add(fileName);
            input.Children.Add(password);
            StiDialogHelper.Build(this, "Password", input);
            Loaded += (sender, e) => password.Focus();
        }

        public string FileName
        {
            get { return fileName.Text; }
            set { fileName.Text = value; }
        }

        public string Password => password.Password;
    }
}
