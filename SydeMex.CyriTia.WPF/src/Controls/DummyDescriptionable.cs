namespace SydeMex.CyriTia.WPF
{
    /// <summary>A named placeholder (a folder or a root node of the structure tree): it cannot be dragged.</summary>
    public class DummyDescriptionable : IDescriptionable
    {
        public DummyDescriptionable(string name)
        {
            DisplayName = name;
        }

        public string DisplayName { get; private set; }
        public string Description { get { return DisplayName; } }
        public string UniqueName { get { return DisplayName; } }
    }
}
