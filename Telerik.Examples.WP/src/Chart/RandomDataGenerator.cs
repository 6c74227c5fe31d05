using System;
using System.Collections.ObjectModel;

namespace Telerik.Examples.WP.Chart
{
    /// <summary>
    /// A sliding window of live chart items: each Update appends an item for the next second,
    /// made by CreateDataObject, and drops the oldest ones beyond the window. The first Update
    /// fills the whole window.
    /// </summary>
    public class RandomDataGenerator
    {
        private const int WindowSize = 20;
        private DateTime lastDate = DateTime.Now;

        public RandomDataGenerator()
        {
            this.DataSource = new ObservableCollection<object>();
        }

        public Func<DateTime, object> CreateDataObject { get; set; }

        public ObservableCollection<object> DataSource { get; private set; }

        public void Update()
        {
            do
            {
                this.lastDate = this.lastDate.AddSeconds(1);
                this.DataSource.Add(this.CreateDataObject(this.lastDate));
            }
            while (this.DataSource.Count < WindowSize);

            while (this.DataSource.Count > WindowSize)
            {
                this.DataSource.RemoveAt(0);
            }
        }
    }
}
