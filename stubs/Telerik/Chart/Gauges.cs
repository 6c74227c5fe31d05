// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Chart): gauges, gauge ranges and indicators, and the
// bullet graph. They hold their values and ranges; nothing is drawn.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class IndicatorValueChangedEventArgs : EventArgs
    {
        public IndicatorValueChangedEventArgs(double oldValue, double newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public double OldValue { get; private set; }
        public double NewValue { get; private set; }
    }

    public class RadGauge : ItemsControl
    {
    }

    public class RadRadialGauge : RadGauge
    {
    }

    public class RadLinearGauge : RadGauge
    {
    }

    /// <summary>A value range of a gauge; the indicators it holds report it as their Owner.</summary>
    public class GaugeRange : ItemsControl
    {
        public GaugeRange()
        {
            this.MaxValue = 100;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        /// <summary>Scales a logical value onto a physical length: value * physicalLength / logicalLength.</summary>
        public static double MapLogicalToPhysicalValue(double value, double physicalLength, double logicalLength)
        {
            return value * physicalLength / logicalLength;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (object item in this.Items)
            {
                GaugeIndicator indicator = item as GaugeIndicator;
                if (indicator != null)
                {
                    indicator.Owner = this;
                }
            }
        }
    }

    public class LinearGaugeRange : GaugeRange
    {
        public Orientation Orientation { get; set; }
    }

    public class RadialGaugeRange : GaugeRange
    {
        public RadialGaugeRange()
        {
            this.MaxAngle = 360;
            this.SweepDirection = SweepDirection.Clockwise;
        }

        public double MinAngle { get; set; }
        public double MaxAngle { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }

    public class GaugeIndicator : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(GaugeIndicator), new PropertyMetadata(0d, OnValueChanged));

        public event EventHandler<IndicatorValueChangedEventArgs> ValueChanged;

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public GaugeRange Owner { get; internal set; }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GaugeIndicator indicator = (GaugeIndicator)d;
            indicator.ValueChanged?.Invoke(indicator, new IndicatorValueChangedEventArgs((double)e.OldValue, (double)e.NewValue));
        }
    }

    public class NeedleGaugeIndicator : GaugeIndicator
    {
    }

    public class ArrowGaugeIndicator : GaugeIndicator
    {
    }

    public class MarkerGaugeIndicator : GaugeIndicator
    {
    }

    public class BarGaugeIndicator : GaugeIndicator
    {
    }

    public class LinearBarGaugeIndicator : BarGaugeIndicator
    {
    }

    public class RadialBarGaugeIndicator : BarGaugeIndicator
    {
    }

    public class RadBulletGraph : Control
    {
        public RadBulletGraph()
        {
            this.EndValue = 100;
        }

        public double FeaturedMeasure { get; set; }
        public double ComparativeMeasure { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
    }
}
