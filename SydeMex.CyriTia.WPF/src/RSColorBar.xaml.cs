/*
 * Shows a combo box of gradient swatches from which the user picks a color scale for one measure
 * of a grid. Init paints items 1 to 6 with fixed brushes and leaves item 0 as it is. Setting
 * Measure registers the measure with the grid's inner grid and selects the swatch that matches the
 * brush stored for it. A user selection writes the chosen brush back, rebuilds the grid and
 * reapplies the quick filter. Grid must be set before Measure, because both the Measure setter and
 * the selection handler use grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SydeMex.CyriTia.WPF
{
    public partial class ColorBar : UserControl
    {
        TOLAPGridGeneric grid;
        TMeasure measure;

        public ColorBar()
        {
            InitializeComponent();
            Init();
            this.cbColor.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbColor_SelectionChanged);
        }

        /// <summary>
        /// This also runs when UpdateColorBar changes SelectedIndex in code. So merely assigning
        /// Measure can store a brush and rebuild the grid.
        /// </summary>
        void cbColor_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Every item must be a ComboBoxItem whose content is a Canvas, or the casts throw. The
            // brush is null when that canvas's background is not a LinearGradientBrush.
            Canvas ccol = (Canvas)((ComboBoxItem)((ComboBox)e.OriginalSource).SelectedValue).Content;
            LinearGradientBrush brush = ccol.Background as LinearGradientBrush;
            // The brush is stored under the measure's display name before Rebuild, so the rebuild
            // already sees the new color. The quick filter is reapplied last, after the rebuild.
            grid.iGrid.SetMeasureColor(measure.DisplayName, brush);
            grid.iGrid.Rebuild();
            grid.pnQuickFilter.ApplyFilter();
        }

        public TOLAPGridGeneric Grid
        {
            // The setter is write-only and has no null check. It must run before Measure is set
            // and before any selection change.
            set{grid = value;}
        }

        public TMeasure Measure
        {
            // First registers the display name with a null color through AddMeasureColor, then
            // reads back whatever brush is stored and syncs the combo to it. If that moves the
            // selection, the selection handler fires and writes the matched swatch's brush.
            set{ measure = value; grid.iGrid.AddMeasureColor(measure.DisplayName, null); UpdateColorBar(grid.iGrid.GetMeasureColor(measure.DisplayName)); }
        }

        /// <summary>
        /// Finds the swatch by comparing gradient stop colors position by position; offsets are not
        /// compared. A null brush selects item 0, and if no swatch matches, the selection is left
        /// as it was. Example: Red, Yellow, Green matches item 1, while a two-stop Red, Yellow
        /// matches only item 5.
        /// </summary>
        void UpdateColorBar(LinearGradientBrush brush)
        {
            if (brush == null)
            {
                cbColor.SelectedIndex = 0;
                return;
            }
            for (int i = 0; i < cbColor.Items.Count; i++)
            {
                Canvas ccol = (cbColor.Items[i] as ComboBoxItem).Content as Canvas;
                // The stop counts are checked first so that the inner loop can index both
                // collections at the same positions.
                if (ccol != null && ccol.Background != null && brush.GradientStops.Count == (ccol.Background as LinearGradientBrush).GradientStops.Count)
                {
                    bool same = true;
                    for (int j = 0; j < brush.GradientStops.Count; j++)
                    {
                        if (brush.GradientStops[j].Color != (ccol.Background as LinearGradientBrush).GradientStops[j].Color)
                        {
                            same = false;
                        }
                    }
                    if (same)
                    {
                        cbColor.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        private void CreateElements(List<GradientStopCollection> gcol)
        {

        }

        /// <summary>
        /// Each swatch gets its own brush and stop collection. Three-color scales use offsets 0,
        /// 0.5 and 1, and two-color scales use 0 and 1. Items 1 to 6 must exist as ComboBoxItems
        /// holding a Canvas, or the assignment throws.
        /// </summary>
        private void Init()
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            GradientStopCollection gcol = new GradientStopCollection();
            gcol.Add(new GradientStop(Colors.Red, 0));
            gcol.Add(new GradientStop(Colors.Yellow, 0.5));
            gcol.Add(new GradientStop(Colors.Green, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[1] as ComboBoxItem).Content as Canvas).Background) = brush;

            gcol = new GradientStopCollection();
            brush = new LinearGradientBrush();
            gcol.Add(new GradientStop(Colors.Green, 0));
            gcol.Add(new GradientStop(Colors.Red, 0.5));
            gcol.Add(new GradientStop(Colors.Yellow, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[2] as ComboBoxItem).Content as Canvas).Background) = brush;
            
            gcol = new GradientStopCollection();
            brush = new LinearGradientBrush();
            gcol.Add(new GradientStop(Colors.Blue, 0));
            gcol.Add(new GradientStop(Colors.Orange, 0.5));
            gcol.Add(new GradientStop(Colors.Red, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[3] as ComboBoxItem).Content as Canvas).Background) = brush;

            gcol = new GradientStopCollection();
            brush = new LinearGradientBrush();
            gcol.Add(new GradientStop(Colors.Red, 0));
            gcol.Add(new GradientStop(Colors.Olive, 0.5));
            gcol.Add(new GradientStop(Colors.Blue, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[4] as ComboBoxItem).Content as Canvas).Background) = brush;

            gcol = new GradientStopCollection();
            brush = new LinearGradientBrush();
            gcol.Add(new GradientStop(Colors.Red, 0));
            gcol.Add(new GradientStop(Colors.Yellow, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[5] as ComboBoxItem).Content as Canvas).Background) = brush;

            gcol = new GradientStopCollection();
            brush = new LinearGradientBrush();
            gcol.Add(new GradientStop(Colors.Orange, 0));
            gcol.Add(new GradientStop(Colors.Green, 1));
            brush.GradientStops = gcol;
            (((cbColor.Items[6] as ComboBoxItem).Content as Canvas).Background) = brush;
        }

    }
}
