// Stand-in for the charting library (modified WPF toolkit charting) that SydeMex.CyriTia.WPF.Chart builds on.
using System.Runtime.CompilerServices;

// TChart overrides the internal virtual Chart.GetSeriesCount.
[assembly: InternalsVisibleTo("SydeMex.CyriTia.WPF.Chart")]
