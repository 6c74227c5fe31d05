namespace Visifire.Gauges
{
    /// <summary>
    /// Kind of gauge. The names must match ScaleRepresentations (Scale.ValidateParent compares them).
    /// </summary>
    public enum GaugeTypes
    {
        Circular,
        Linear
    }

    /// <summary>
    /// The other spelling of GaugeTypes used by callers: GaugeType.Radial is GaugeTypes.Circular.
    /// </summary>
    public static class GaugeType
    {
        public const GaugeTypes Radial = GaugeTypes.Circular;
    }

    /// <summary>
    /// Kind of scale; the names match GaugeTypes.
    /// </summary>
    public enum ScaleRepresentations
    {
        Circular,
        Linear
    }

    /// <summary>
    /// The look of a gauge: the full dial or straight bar, half and quarter dials facing a compass direction, or a thermometer.
    /// </summary>
    public enum DefaultTemplates
    {
        Default,
        CircularGaugeHalfNStyle,
        CircularGaugeHalfEStyle,
        CircularGaugeHalfSStyle,
        CircularGaugeHalfWStyle,
        CircularGaugeQuarterNEStyle,
        CircularGaugeQuarterNWStyle,
        CircularGaugeQuarterSEStyle,
        CircularGaugeQuarterSWStyle,
        Thermometer
    }

    public enum PlacementTypes
    {
        Inside,
        Outside,
        Center
    }

    public enum LabelStyles
    {
        Outside,
        Inside
    }

    /// <summary>
    /// The other spelling of LabelStyles used by value indicators.
    /// </summary>
    public static class ValueIndicatorLabelStyles
    {
        public const LabelStyles Inside = LabelStyles.Inside;
    }

    public enum StateIndicatorShapes
    {
        Circular,
        Rectangular,
        Text
    }

    public enum Shapes
    {
        Line,
        Triangle,
        Diamond,
        Circle,
        Cross
    }

    public enum HrefTargets
    {
        _self,
        _blank,
        _parent,
        _top
    }
}
