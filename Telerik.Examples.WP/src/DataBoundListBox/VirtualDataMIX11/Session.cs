using System;
using System.ComponentModel;
using System.Data.Services.Common;

namespace VirtualDataMIX11
{
    /// <summary>
    /// A conference session, as the MIX11 OData feed delivers it. It notifies its changes, as the
    /// tracking DataServiceCollection that loads it requires.
    /// </summary>
    [DataServiceKey("SessionID")]
    public class Session : INotifyPropertyChanged
    {
        private Guid sessionID;
        private string title;
        private DateTime startTime;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid SessionID
        {
            get { return this.sessionID; }
            set { this.sessionID = value; this.OnPropertyChanged("SessionID"); }
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; this.OnPropertyChanged("Title"); }
        }

        public DateTime StartTime
        {
            get { return this.startTime; }
            set { this.startTime = value; this.OnPropertyChanged("StartTime"); }
        }

        private void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
