using System.Collections.ObjectModel;

namespace Visifire.Gauges
{
    /// <summary>
    /// The states of a StateIndicator; the indicator listens to its changes.
    /// </summary>
    public class StateCollection : ObservableCollection<State>
    {
    }
}
