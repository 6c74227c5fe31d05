/*
 * A QSFListBox that wraps each item in an ExampleListBoxItem, attaching the container to the list
 * and its item in PrepareContainerForItemOverride and detaching it in
 * ClearContainerForItemOverride, after the base behaviour in both. Group entries get a separate
 * template. HasGroups is true only when the bound source is an ExamplesDataSource that shows
 * groups.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.QSF.WP
{
    public class ExamplesListBox : QSFListBox
    {
        public static readonly DependencyProperty ExampleGroupItemTemplateProperty =
            DependencyProperty.Register("ExampleGroupItemTemplate", typeof(DataTemplate), typeof(QSFListBox), new PropertyMetadata(null));

        /// <summary>
        /// Cache for the group template. Once it holds a non-null value, later changes to
        /// ExampleGroupItemTemplate are not seen.
        /// </summary>
        private DataTemplate exampleGroupItemStyle;

        public ExamplesListBox()
        {
            this.DefaultStyleKey = typeof(ExamplesListBox);
        }

        public bool HasGroups
        {
            get 
            {
                var dataSource = this.ItemsSource as ExamplesDataSource;

                return dataSource != null && dataSource.ShowGroups;
            }
        }

        public DataTemplate ExampleGroupItemTemplate
        {
            get
            {
                if (this.exampleGroupItemStyle == null)
                {
                    this.exampleGroupItemStyle = (DataTemplate)this.GetValue(ExampleGroupItemTemplateProperty);
                }
                return this.exampleGroupItemStyle;
            }
        }

        /// <summary>
        /// Copies ItemContainerStyle onto each new container, so a style set on the list still
        /// applies to the custom container type.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var container = new ExampleListBoxItem();

            if (this.ItemContainerStyle != null)
            {
                container.Style = this.ItemContainerStyle;
            }

            return container;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            (element as ExampleListBoxItem).Attach(this, item);            
            this.UpdateDataTemplate(element as ExampleListBoxItem, item as ExampleViewModel);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            (element as ExampleListBoxItem).Detach(item);
        }
		
        /// <summary>
        /// Only group view models get a template here; other items keep the container's existing
        /// ContentTemplate.
        /// </summary>
        internal virtual void UpdateDataTemplate(ExampleListBoxItem item, ExampleViewModel model)
        {
            if (model is ExampleGroupViewModel)
            {
                item.ContentTemplate = this.ExampleGroupItemTemplate;
            }
        }
    }
}
