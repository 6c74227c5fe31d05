namespace SydeMex.CyriTia.WPF
{
    /// <summary>A row of the filter grid: a filtered measure or hierarchy and the text of its filter.</summary>
    public class ActiveFilter
    {
        public ActiveFilter(IDescriptionable item)
        {
            Item = item;
        }

        public IDescriptionable Item { get; private set; }
        public string DisplayName { get { return Item.DisplayName; } }

        public string Description
        {
            get
            {
                var m = Item as TMeasure;
                if (m != null) return m.Filter != null ? m.Filter.Description : "";
                var h = Item as THierarchy;
                return h != null ? h.FilterDescription : Item.Description;
            }
        }
    }
}
