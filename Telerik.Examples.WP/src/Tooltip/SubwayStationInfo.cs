/*
 * Plain data holder for a subway station's name, car park and bus connections.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.Tooltip
{
    public class SubwayStationInfo
    {
        public string StationName { get; set; }
        public string CarPark { get; set; }
        public string BusConnections { get; set; }
    }
}
