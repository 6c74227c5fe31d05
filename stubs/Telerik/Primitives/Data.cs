// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): data descriptors, groups and the
// virtualizing collection from the Telerik.Windows.Data namespace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Telerik.Windows.Data
{
    public enum ListSortMode { Ascending, Descending, None }

    public abstract class DataDescriptor
    {
        public ListSortMode SortMode { get; set; }

        internal abstract object GetKey(object item);
    }

    /// <summary>Groups items by the key KeySelector returns; groups are ordered by key in SortMode.</summary>
    public class GenericGroupDescriptor<TElement, TKey> : DataDescriptor
    {
        public GenericGroupDescriptor()
        {
        }

        public GenericGroupDescriptor(Func<TElement, TKey> keySelector)
        {
            this.KeySelector = keySelector;
        }

        public Func<TElement, TKey> KeySelector { get; set; }

        internal override object GetKey(object item)
        {
            return this.KeySelector((TElement)item);
        }
    }

    /// <summary>Orders items by the key KeySelector returns, in SortMode.</summary>
    public class GenericSortDescriptor<TElement, TKey> : DataDescriptor
    {
        public GenericSortDescriptor()
        {
        }

        public GenericSortDescriptor(Func<TElement, TKey> keySelector)
        {
            this.KeySelector = keySelector;
        }

        public Func<TElement, TKey> KeySelector { get; set; }

        internal override object GetKey(object item)
        {
            return this.KeySelector((TElement)item);
        }
    }

    public interface IDataSourceItem
    {
        object Value { get; }
    }

    public interface IDataSourceGroup : IDataSourceItem
    {
        IList<object> ChildItems { get; }
    }

    /// <summary>A group of items sharing one key; it is its own data source item, its Value being itself.</summary>
    public class DataGroup : IDataSourceGroup
    {
        public DataGroup(object key, IEnumerable<object> items)
        {
            this.Key = key;
            this.Items = items.ToList();
        }

        public object Key { get; private set; }
        public IList<object> Items { get; private set; }
        public object Value { get { return this; } }
        public IList<object> ChildItems { get { return this.Items; } }

        public override string ToString()
        {
            return Convert.ToString(this.Key);
        }
    }

    public class VirtualizingDataCollectionItemsLoadingEventArgs : EventArgs
    {
        public VirtualizingDataCollectionItemsLoadingEventArgs(int startIndex, int count)
        {
            this.StartIndex = startIndex;
            this.Count = count;
        }

        public int StartIndex { get; private set; }
        public int Count { get; private set; }
    }

    /// <summary>
    /// A list of a known total count whose items arrive in pages: reading an item that is not loaded yet raises ItemsLoading for
    /// its page and gives null until LoadItems hands the page over.
    /// </summary>
    public class VirtualizingDataCollection : IList, INotifyCollectionChanged
    {
        private readonly object[] items;
        private readonly bool[] requested;
        private readonly int pageSize;

        public VirtualizingDataCollection(int count, int pageSize)
        {
            this.items = new object[count];
            this.requested = new bool[count];
            this.pageSize = Math.Max(1, pageSize);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler<VirtualizingDataCollectionItemsLoadingEventArgs> ItemsLoading;

        public int Count { get { return this.items.Length; } }
        public int LoadedItemsCount { get; private set; }

        public object this[int index]
        {
            get
            {
                if (this.items[index] == null && !this.requested[index])
                {
                    int start = index / this.pageSize * this.pageSize;
                    int count = Math.Min(this.pageSize, this.items.Length - start);
                    for (int i = start; i < start + count; i++)
                    {
                        this.requested[i] = true;
                    }

                    this.ItemsLoading?.Invoke(this, new VirtualizingDataCollectionItemsLoadingEventArgs(start, count));
                }

                return this.items[index];
            }
            set { throw new NotSupportedException(); }
        }

        public void LoadItems(int startIndex, IEnumerable loaded)
        {
            int index = startIndex;
            foreach (object item in loaded)
            {
                if (index >= this.items.Length)
                {
                    break;
                }

                if (this.items[index] == null)
                {
                    this.LoadedItemsCount++;
                }

                this.items[index++] = item;
            }

            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                yield return this[i];
            }
        }

        public int IndexOf(object value) { return Array.IndexOf(this.items, value); }
        public bool Contains(object value) { return this.IndexOf(value) >= 0; }
        public bool IsReadOnly { get { return true; } }
        public bool IsFixedSize { get { return true; } }
        public object SyncRoot { get { return this.items.SyncRoot; } }
        public bool IsSynchronized { get { return false; } }
        public void CopyTo(Array array, int index) { this.items.CopyTo(array, index); }
        int IList.Add(object value) { throw new NotSupportedException(); }
        void IList.Clear() { throw new NotSupportedException(); }
        void IList.Insert(int index, object value) { throw new NotSupportedException(); }
        void IList.Remove(object value) { throw new NotSupportedException(); }
        void IList.RemoveAt(int index) { throw new NotSupportedException(); }
    }
}
