namespace SydeMex.CyriTia.WPF
{
    /// <summary>Something the grid shows by name: hierarchies, levels, measures and measure groups.</summary>
    public interface IDescriptionable
    {
        string DisplayName { get; }
        string Description { get; }
        string UniqueName { get; }
    }
}
