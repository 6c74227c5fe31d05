using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
#if RELEASE
    [System.Diagnostics.DebuggerStepThrough()]
#endif 

    public class ShapePanel : System.Windows.Controls.UserControl, IEntryAble
    {
        static ShapePanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ShapePanel), new FrameworkPropertyMetadata(typeof(ShapePanel)));
        }
        public ShapePanel()
        {
        }
        TextBlock header;
        StackPanel spMembers;
        THierarchy fHierarchy;
        InternalGridChart _grid;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            header = GetTemplateChild("header") as TextBlock;
            spMembers = GetTemplateChild("spMembers") as StackPanel;
        }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Init(THierarchy ch, InternalGridChart grid)
        {
            _grid = grid;
            fHierarchy = ch;
            header.Text = ch.DisplayName;
            spMembers.Children.Clear();
            var lst = (grid.Grid.CellSet as
                    TChartCellSet).ShapeChartMembers;
            if (lst.Count == 0)
                return;
            ShapedItem si;
            foreach (var mem in lst)
            {
                si = new ShapedItem();
                si.Init(mem, grid);
                si.Member = mem;
                spMembers.Children.Add(si);
            }
        }

        FrameworkElement IEntryAble.Entry
        {
            get
            {
                return (Content as FrameworkElement);
            }
            set
            {
                Content = value;
            }
        }
    }
}
