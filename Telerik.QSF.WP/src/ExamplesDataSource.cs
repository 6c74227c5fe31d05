/*
 * Presents example groups and their examples as a flat, read-only list for binding. The list is
 * rebuilt from a stored copy of the input whenever the data, filter, sort order or layout flags
 * change. SetData copies the input, BuildGroups keeps only the group view models and sorts them,
 * and BuildDataSource rebuilds the visible list and raises one Reset notification. Examples are
 * filtered and sorted within their group only while FlattenGroups is true. The IList members read
 * from the built list and reject every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Xml.Linq;
using Telerik.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.Specialized;
using Telerik.Windows.Data;
using Telerik.Windows;
using Telerik.QSF.WP.Helpers;

namespace Telerik.QSF.WP
{
    public class ExamplesDataSource : IList, INotifyCollectionChanged
    {
        /// <summary>
        /// The list that the IList members expose. It is cleared and refilled on every rebuild and
        /// never edited item by item.
        /// </summary>
        private List<ExampleViewModel> dataSource;
        /// <summary>
        /// Group view models taken from originalData, sorted by header unless the order is None.
        /// </summary>
        private List<ExampleViewModel> groups;
        /// <summary>
        /// Copy of the last input to SetData; every group rebuild starts from it.
        /// </summary>
        private List<ExampleViewModel> originalData;

        private IFilter filter;
        private SortOrder sortOrder;
        /// <summary>
        /// When true, each group's examples are copied, filtered and sorted. When false, they are
        /// used exactly as the group holds them.
        /// </summary>
        private bool flattenGroups;
        /// <summary>
        /// When true, each non-empty group is placed just before its own examples in the list.
        /// </summary>
        private bool showGroups;

        /// <summary>
        /// Occurs when the contents collection is modified.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExamplesDataSource"/> class.
        /// </summary>
        public ExamplesDataSource()
            : this(null)
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExamplesDataSource"/> class.
        /// </summary>
        /// <param name="data">The data to setup with initially.</param>
        public ExamplesDataSource(IEnumerable<ExampleViewModel> data)
            : this(data, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExamplesDataSource"/> class.
        /// </summary>
        /// <param name="data">The data to setup with initially.</param>
        /// <param name="filter">The filter to implement.</param>
        public ExamplesDataSource(IEnumerable<ExampleViewModel> data, IFilter filter)
        {
            this.filter = filter;
            // Ascending order and flattening are the defaults. ShowGroups starts false, so only
            // examples appear.
            this.sortOrder = SortOrder.Ascending;
            this.dataSource = new List<ExampleViewModel>();
            this.groups = new List<ExampleViewModel>();
            this.originalData = new List<ExampleViewModel>();
            this.flattenGroups = true;

            if (data != null)
            {
                this.SetData(data);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show groups 
        /// or only their examples.
        /// </summary>
        public bool ShowGroups
        {
            get
            {
                return this.showGroups;
            }
            set
            {
                // Rebuilds and notifies only on a real change.
                if (this.showGroups == value)
                {
                    return;
                }

                this.showGroups = value;
                this.BuildDataSource();
            }
        }

        /// <summary>
        /// Filter of the items in the datasource.
        /// </summary>
        public IFilter Filter
        {
            get
            {
                return this.filter;
            }
            set
            {
                // Compared by reference, so assigning a new filter instance with the same text
                // still triggers a rebuild.
                if (this.filter == value)
                {
                    return;
                }

                this.filter = value;
                // With no groups, nothing is rebuilt and no Reset is raised.
                if (this.groups.Count > 0)
                {
                    this.BuildGroups();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the datasource 
        /// flattens groups into a continua.
        /// </summary>
        public bool FlattenGroups
        {
            get
            {
                return this.flattenGroups;
            }
            set
            {
                if (this.flattenGroups == value)
                {
                    return;
                }

                this.flattenGroups = value;
                // Unlike the Filter and SortOrder setters, this rebuild runs even with no groups,
                // raising Reset on an empty list.
                this.BuildDataSource();
            }
        }

        /// <summary>
        /// Gets or sets the sort order of the items.
        /// </summary>
        public SortOrder SortOrder
        {
            get
            {
                return this.sortOrder;
            }
            set
            {
                if (this.sortOrder == value)
                {
                    return;
                }

                this.sortOrder = value;
                // Re-sorts the groups and rebuilds only when groups exist.
                if (this.groups.Count > 0)
                {
                    this.BuildGroups();
                }
            }
        }


        /// <summary>
        /// Initializes the underlying datasource from externaly obtained LINQ query.
        /// </summary>
        /// <param name="data">IEnumerable data set.</param>
        public void SetData(System.Collections.IEnumerable data)
        {
            this.originalData.Clear();

            // foreach casts each element to ExampleViewModel, so an element of any other type
            // throws InvalidCastException.
            foreach (ExampleViewModel item in data)
            {
                this.originalData.Add(item);
            }

            this.BuildGroups();
        }

        #region Implementation

        private void BuildGroups()
        {            
            this.groups.Clear();

            foreach (ExampleViewModel item in this.originalData)
            {
                // Input items that are not groups are dropped here and never appear in the list.
                if (item is ExampleGroupViewModel)
                {
                    this.groups.Add(item);
                }
            }

            if (this.sortOrder != SortOrder.None)
            {
                // List.Sort is unstable, so groups with equal headers may swap places between
                // rebuilds.
                this.groups.Sort(new ExampleComparer(this.sortOrder));
            }

            this.BuildDataSource();
        }

        private void BuildDataSource()
        {
            this.dataSource.Clear();

            if (this.groups.Count > 0)
            {
                this.BuildExamples();
            }

            // Reset is raised after every rebuild, even when the contents did not change.
            this.OnCollectionChanged();
        }

        private void BuildExamples()
        {
            ExampleGroupViewModel group;
            List<ExampleViewModel> viewModels;
            for (int i = 0; i < this.groups.Count; i++)
            {
                group = (ExampleGroupViewModel)this.groups[i];
                if (!this.flattenGroups)
                {
                    viewModels = group.Examples;
                }
                else
			    {
                    viewModels = this.FlattenGroup(group);
    			}

                // A group left with no examples is skipped along with its header. For example,
                // with ShowGroups on, a Chart group with one match and a Gauge group with none
                // give a list of Chart and its one example, with nothing for Gauge.
                if (viewModels.Count == 0)
                {
                    continue;
                }

                if (this.showGroups)
			    {
                    this.dataSource.Add(group);
			    }

                foreach (ExampleViewModel model in viewModels)
                {
                    this.dataSource.Add(model);
                }
            }
        }

        private List<ExampleViewModel> FlattenGroup(ExampleGroupViewModel group)
        {
		    // Works on a copy, so removing filtered-out examples leaves the group's own Examples
		    // list untouched.
		    List<ExampleViewModel> models = new List<ExampleViewModel>(group.Examples);

		    if (this.filter != null)
			{                    
			    int count = models.Count;
			    // Walks backwards so RemoveAt does not shift indices still to be checked. For
			    // example, with three examples where index 1 fails, indices 2, 1 and 0 are visited
			    // and only index 1 is removed.
			    for (int i = count - 1; i >= 0; i--)
				{
				    if (!this.filter.Filter(models[i]))
					{
					    models.RemoveAt(i);
					}
				}
			}

		    if (this.sortOrder != SortOrder.None)
			{
			    models.Sort(new ExampleComparer(this.sortOrder));
			}

            return models;
        }

        private void OnCollectionChanged()
        {
		    if (this.CollectionChanged != null)
			{
			    // Reset tells bound controls to re-read Count and the indexer rather than apply
			    // item-level changes.
			    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
        }
        #endregion

        #region IList Members

        /// <summary>
        /// Read-only: the members that change the list throw.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.Clear()
        {
            throw new NotSupportedException();
        }

        bool System.Collections.IList.Contains(object value)
        {
            // A value that is not an ExampleViewModel becomes null through the as cast, so the
            // lookup searches for a null entry; IndexOf works the same way.
            return this.dataSource.Contains(value as ExampleViewModel);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return this.dataSource.IndexOf(value as ExampleViewModel);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return true; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return true; }
        }

        void System.Collections.IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                // An out-of-range index throws from the underlying List.
                return this.dataSource[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        int System.Collections.ICollection.Count
        {
            get { return this.dataSource.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { throw new NotSupportedException(); }
        }        

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.dataSource.GetEnumerator();
        }
        #endregion
    }
}
