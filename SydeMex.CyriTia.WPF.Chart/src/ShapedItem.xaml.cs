using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace SydeMex.CyriTia.WPF.Chart
{
#if RELEASE
    [System.Diagnostics.DebuggerStepThrough()]
#endif 
    public partial class ShapedItem : UserControl,ISelfChanger,IStatusable,IMembered
    {
        InternalGridChart _grid;
        internal string fUniqueName;
        TCyriTia.ProgressHelper progressHelper;
        public ShapedItem()
        {
            InitializeComponent();
        }

        bool isFocused = false;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Init(TMember cm, InternalGridChart grid)
        {
            _grid = grid;
            var markerType = ShapeManager.GetMarkerType(cm.UniqueName, grid);
            sMarker.MarkerType = markerType;
            tbName.Text = cm.DisplayName;
            fUniqueName = cm.UniqueName;
        }

        void cbMarker_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        void cbMarker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isFocused)
                return;
            TCyriTia.ProgressHelper.Progress(ref progressHelper, () =>
                {
                    sMarker.MarkerType = (System.Windows.Controls.DataVisualization.Charting.TMarkerType)cbMarker.SelectedIndex;
                    ShapeManager.ChangeShape(fUniqueName, sMarker.MarkerType, _grid);
                    _grid.Rebuild();
                }, _grid.Grid.Cube.FShowProgress, RadarUtils.GetResStr("rsWaitMsg"));
        }
        #region ISelfChanger Members
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string IStatusable.ApplyStatus(IEnumerable<UIElement> list)
        {
            if (list.Contains(sMarker))
                return RadarUtils.GetResStr("hint_ClickChangeShape");
            else
                return RadarUtils.GetResStr("hint_RightClickToContext");
        }
        
        UIElement ISelfChanger.FE
        {
            get
            {
                cbMarker.RemoveSelf();
                var shape = (cbMarker.SelectedItem as ComboBoxItem).Content as ShapedMarker;
                return spMainShape;
            }
        }
        TMember member;
        public TMember Member
        {
            get
            {
                return member;
            }
            set
            {
                member = value;
            }
        }
        #endregion

        private void sMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isFocused = false;
            for (int i = 0; i < 11; i++)
            {
                var marker = new ShapedMarker();
                marker.Width = 10;
                marker.Height = 10;
                marker.MarkerType = (System.Windows.Controls.DataVisualization.Charting.TMarkerType)i;
                (cbMarker.Items[i] as ComboBoxItem).Content = marker;
            }
            cbMarker.SelectedIndex = (int)sMarker.MarkerType;
            (cbMarker as UIElement).Visibility = Visibility.Visible;
            sMarker.Visibility = Visibility.Hidden;
            cbMarker.Focus();
            isFocused = true;
        }
    }
}
