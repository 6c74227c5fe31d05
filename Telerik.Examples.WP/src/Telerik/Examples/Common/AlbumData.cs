namespace Telerik.Examples.Common
{
    /// <summary>
    /// An album of the rating example: its cover, its average rating and the user's own rating.
    /// </summary>
    public class AlbumData
    {
        public int Id { get; set; }
        public double Rating { get; set; }
        public int RatingsCount { get; set; }
        public string ImageSource { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public double UserRating { get; set; }
    }
}
