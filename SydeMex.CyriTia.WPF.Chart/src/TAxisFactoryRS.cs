/*
 * Supplies the axes for one chart inside a grid of charts held by a TChartSet. X axes come from a
 * per-column panel and Y axes from a per-row panel. An axis of the requested type already in that
 * panel is reused; otherwise a new one is created. New axes are tied to the set's shared listener
 * lists and common ranges, so charts in the same column or row scale together. GetAxisType adjusts
 * the base axis types from where measures sit in the grid's axes layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class TAxisFactoryRS : TAxisFactory
    {
        /// <summary>
        /// Chart set shared by every chart in the grid; it holds the per-row and per-column axis
        /// panels, the registered series lists and the common ranges.
        /// </summary>
        TChartSet _ChartSet;

        public override Axis GetAxis(AxisOrientation AOrientation, AxisType AAxisType)
        {
            var panel = GetPanel(AOrientation);

            // The first axis of the same type found in the panel is returned as is, so charts in
            // one column or row share that axis; a newly created axis is not added to the panel
            // here.
            foreach (var a in panel.Children)
            {
                if ((a is Axis) && ((a as Axis).AxisType == AAxisType))
                    return a as Axis;
            }

            Axis res = null;
            // AxisType.Axis maps to a CategoryAxis, and every other value, Categorical included,
            // maps to a LinearAxis.
            switch (AAxisType)
            {
                case AxisType.Axis:
                    res = new CategoryAxis()
                    {
                        Orientation = AOrientation,
                    };
                    break;
                default:
                    res = new LinearAxis()
                    {
                        Orientation = AOrientation,
                    };
                    break;
            }
            res.AutoFit = true;
            AxisFit(res);
            return res;
        }

        private void AxisFit(Axis res)
        {
            switch (res.Orientation)
            {
                case AxisOrientation.X:
                    // Any orientation other than X or Y keeps its RegisteredListeners, while
                    // CommonRange below falls back to the Y range for every orientation except X.
                    res.RegisteredListeners = _ChartSet.RegisteredSeriesX;
                    break;
                case AxisOrientation.Y:
                    res.RegisteredListeners = _ChartSet.RegisteredSeriesY;
                    break;
            }
            res.CommonRange = (res.Orientation == AxisOrientation.X ? _ChartSet.CommonRangeX : _ChartSet.CommonRangeY);

            SetCategoryCollectionInner(res);
        }

        /// <summary>
        /// Only category axes get a category collection factory. The X orientation uses the chart's
        /// X factory and any other orientation uses the Y factory.
        /// </summary>
        private void SetCategoryCollectionInner(Axis axis)
        {
            var catAx = axis as CategoryAxis;
            if (catAx == null)
                return;

            if (catAx.Orientation == AxisOrientation.X)
                catAx.CreateCategoryCollectionInner = Chart.CreateCategoryCollectionInnerX;
            else
                catAx.CreateCategoryCollectionInner = Chart.CreateCategoryCollectionInnerY;
        }

        public override void SetCategoryCollectionInner(Axis axis, Series ASeries)
        {
            var catAx = axis as CategoryAxis;
            // For pie series the X factory is used when it is set, otherwise the Y factory,
            // whatever the axis orientation.
            if (!(ASeries is PieSeries))
                SetCategoryCollectionInner(axis);
            else
                catAx.CreateCategoryCollectionInner = Chart.CreateCategoryCollectionInnerX == null ? (Func<IList<object>>)Chart.CreateCategoryCollectionInnerY : (Func<IList<object>>)Chart.CreateCategoryCollectionInnerX;
        }

        private Panel GetPanel(AxisOrientation AOrientation)
        {
            // Chart is cast to TChart, and its Col or Row selects the panel; X axes are grouped by
            // column and Y axes by row.
            if (AOrientation == AxisOrientation.X)
                return _ChartSet.AxisesX[(Chart as TChart).Col];
            else
                return _ChartSet.AxisesY[(Chart as TChart).Row];
        }

        #region ctors

        public TAxisFactoryRS(System.Windows.Controls.DataVisualization.Charting.Chart AChart, TChartSet AChartSet)
            : base(AChart)
        {
            _ChartSet = AChartSet;
            AutoDataRanged = false;
        }

        #endregion

        public override IDictionary<AxisOrientation, AxisType> GetAxisType(object AIDataPointHandler)
        {
            var res = base.GetAxisType(AIDataPointHandler);
            var handler = AIDataPointHandler as IDataPointHandler;
            var axesLayout = _ChartSet.iGrid.Grid.AxesLayout;

            // The rules overwrite the base result in order. Y measures with no X measure give X =
            // Axis and Y = Categorical. A named X measure with no Y measures gives X = Categorical
            // and Y = Axis. A named X measure together with Y measures makes both Categorical. An
            // X measure with an empty unique name keeps the base types.
            if (axesLayout.fYAxisMeasures.Count > 0 && axesLayout.fXAxisMeasure == null)
            {
                res[AxisOrientation.X] = AxisType.Axis;
                res[AxisOrientation.Y] = AxisType.Categorical;
            }

            if (axesLayout.fXAxisMeasure != null)
            {
                if (axesLayout.fYAxisMeasures.Count == 0 && !String.IsNullOrEmpty(axesLayout.fXAxisMeasure.UniqueName))
                {
                    res[AxisOrientation.X] = AxisType.Categorical;
                    res[AxisOrientation.Y] = AxisType.Axis;
                }

                if (axesLayout.fYAxisMeasures.Count > 0 && !String.IsNullOrEmpty(axesLayout.fXAxisMeasure.UniqueName))
                {
                    res[AxisOrientation.X] = AxisType.Categorical;
                    res[AxisOrientation.Y] = AxisType.Categorical;
                }
            }

            return res;
        }
    }

}
