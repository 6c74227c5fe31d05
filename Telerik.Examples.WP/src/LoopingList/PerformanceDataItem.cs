/*
 * Holds the title, index, icon and background addresses of one looping-list item. Each setter
 * passes the property's name to the base class's OnPropertyChanged only when the stored value
 * actually changes.
 */
using System;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.LoopingList
{
    public class PerformanceDataItem : LoopingListDataItem
    {
        #region Private Fields

        private string title;
        private int index;
        private Uri iconUri;
        private Uri backgroundUri;

        #endregion // Private Fields

        #region Public Properties

        public string Title
        {
            get { return this.title; }
            set
            {
                // Equal strings return early, so assigning the same title again raises no
                // notification.
                if (this.title == value)
                    return;

                this.title = value;
                this.OnPropertyChanged("Title");
            }
        }

        public int Index
        {
            get { return this.index; }
            set
            {
                if (this.index == value)
                    return;

                this.index = value;
                this.OnPropertyChanged("Index");
            }
        }

        public Uri IconUri
        {
            get { return this.iconUri; }
            set
            {
                // Compares by OriginalString, so a new Uri object with the same text is ignored.
                // While the field is still null, any assignment is stored and reported.
                if (this.iconUri != null && this.iconUri.OriginalString == value.OriginalString)
                    return;

                this.iconUri = value;
                this.OnPropertyChanged("IconUri");
            }
        }

        public Uri BackgroundUri
        {
            get { return this.backgroundUri; }
            set
            {
                if (this.backgroundUri != null && this.backgroundUri.OriginalString == value.OriginalString)
                    return;

                this.backgroundUri = value;
                this.OnPropertyChanged("BackgroundUri");
            }
        }

        #endregion // Public Properties
    }
}
