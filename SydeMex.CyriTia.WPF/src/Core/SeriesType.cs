namespace SydeMex.CyriTia.WPF
{
    /// <summary>The kinds of chart series a chart grid can draw.</summary>
    public enum SeriesType
    {
        USUAL, Bar, Column, Line, Area, Pie, Scatter, Radar, MyDataForce,
        StackedArea, StackedArea100, StackedBar, StackedBar100, StackedColumn, StackedColumn100, StackedRadar, StackedRadar100,
        gtArea, gtArea2, gtBubble, gtLine
    }
}
