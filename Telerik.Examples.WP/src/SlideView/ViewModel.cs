using System;

namespace Telerik.Examples.WP.SlideView
{
    /// <summary>
    /// One picture of the overlay content example, read from SlideView/OverlayContentData.txt.
    /// </summary>
    public class ViewModel
    {
        public Uri Image { get; set; }
        public string Title { get; set; }
        public DateTime Date { get; set; }
        public int Index { get; set; }
    }
}
