// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): an entry of the application
// bar's menu; ApplicationBar shows its text and raises Click when it is pressed.
using System;
using System.ComponentModel;

namespace Microsoft.Phone.Shell
{
    public partial class ApplicationBarMenuItem : INotifyPropertyChanged
    {
        string text;
        bool isEnabled = true;

        public ApplicationBarMenuItem()
        {
        }

        public ApplicationBarMenuItem(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text")); }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsEnabled")); }
        }

        public event EventHandler Click;

        public event PropertyChangedEventHandler PropertyChanged;

        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}
