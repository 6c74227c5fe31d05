/*
 * Shows the active filters in a DataGrid and lets the user remove or edit them, either through
 * action images in a row or by dragging an item onto the grid. Column headers come from resource
 * strings and the grid's mouse-up handler is wired when the template is applied, so dg stays null
 * until then. An image click checks the image's Tag: RemoveFilter clears a measure's filter or
 * resets a hierarchy's filter, and ChangeFilter opens the matching editor window. Dropped measures
 * open the measure filter dialog, and dropped levels open the hierarchy editor of their hierarchy.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SydeMex.CyriTia.WPF.Common;


namespace SydeMex.CyriTia.WPF
{
    public class FilterGrid : Control, IDragDropReceiver, IStatusable
    {

        static FilterGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterGrid), new FrameworkPropertyMetadata(typeof(FilterGrid)));
        }

        public DataGrid dg;

        DataGridTextColumn colDisplayName;
        DataGridTextColumn colDescription;
        DataGridTemplateColumn colActions;


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            colDisplayName = (DataGridTextColumn)GetTemplateChild("colDisplayName");
            colDisplayName.Header = RadarUtils.GetResStr("rsItem");

            colDescription = (DataGridTextColumn)GetTemplateChild("colDescription");
            colDescription.Header = RadarUtils.GetResStr("rsFilterDescription");

            colActions = (DataGridTemplateColumn)GetTemplateChild("colActions");
            colActions.Header = RadarUtils.GetResStr("rsActions");

            dg = (DataGrid)GetTemplateChild("dg");
            dg.MouseLeftButtonUp += new MouseButtonEventHandler(dg_MouseLeftButtonUp);
        }

        /// <summary>
        /// Удаление и изменение фильтра, текущих срезов и фильтров на измерениях
        /// </summary>
        void dg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image buttonImage = e.OriginalSource as System.Windows.Controls.Image;
            // Clicks that do not land on an image, or that come while the current item is not an
            // ActiveFilter, are ignored; the action always applies to dg.CurrentItem.
            if (buttonImage == null || !(dg.CurrentItem is ActiveFilter)) return;

            IDescriptionable curItem = ((ActiveFilter)dg.CurrentItem).Item;
            if (buttonImage.Tag.ToString() == "RemoveFilter")
            {
                if (curItem is TMeasure) ((TMeasure)curItem).Filter = null;
                if (curItem is THierarchy) ((THierarchy)curItem).ResetFilter();
            }
            if (buttonImage.Tag.ToString() == "ChangeFilter")
            {
                if (curItem is TMeasure)
                {
                    MeasureFilterDialog msfd = new MeasureFilterDialog((TMeasure)curItem);
                    msfd.Show();
                }
                ;
                if (curItem is THierarchy)
                {
                    HierarchyEditor hd = new HierarchyEditor((THierarchy)curItem);
                    hd.Show();
                }
                ;
            }
        }

        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            IDescriptionable item = draggedControl.Item;
            if (item is TMeasure)
            {
                MeasureFilterDialog msfd = new MeasureFilterDialog((TMeasure)item);
                msfd.Show();
            }
            ;
            // A level is replaced by its hierarchy so that the THierarchy check below opens the
            // hierarchy editor for it.
            if (item is TLevel)
                item = ((TLevel)item).Hierarchy;
            if (item is THierarchy)
            {
                HierarchyEditor hd = new HierarchyEditor((THierarchy)item);
                hd.Show();
            }
            ;
        }

        /// <summary>
        /// The accepted drop area is the whole grid, built from dg.GetCoord(null) and
        /// dg.GetActualSize().
        /// </summary>
        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            return new Rect(dg.GetCoord(null), dg.GetActualSize());
        }

        /// <summary>
        /// Returns the same drag-to-filter hint whatever elements are in the list.
        /// </summary>
        string IStatusable.ApplyStatus(IEnumerable<UIElement> list)
        {
            return RadarUtils.GetResStr("hint_DragToFilter");
        }

        public bool isItemsAdd = false;

    }
}
