// Stand-in for the Windows Phone toolkit date picker (namespace Microsoft.Phone.Controls): a WPF
// DatePicker whose Value starts at today and reports its changes through ValueChanged.
using System;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public partial class DatePicker : System.Windows.Controls.DatePicker
    {
        /// <summary>
        /// The phone toolkit picker opens a full-screen picker page, while this one keeps the WPF
        /// text box and calendar drop-down.
        /// </summary>
        public DatePicker()
        {
            SelectedDate = DateTime.Today;
        }

        public DateTime? Value
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }

        public event EventHandler<DateTimeValueChangedEventArgs> ValueChanged;

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            var old = e.RemovedItems.Count > 0 ? (DateTime?)e.RemovedItems[0] : null;
            ValueChanged?.Invoke(this, new DateTimeValueChangedEventArgs(old, SelectedDate));
        }
    }

    public partial class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTimeValueChangedEventArgs(DateTime? oldDateTime, DateTime? newDateTime)
        {
            OldDateTime = oldDateTime;
            NewDateTime = newDateTime;
        }

        public DateTime? OldDateTime { get; private set; }

        public DateTime? NewDateTime { get; private set; }
    }
}
