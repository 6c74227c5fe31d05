namespace SydeMex.CyriTia.WPF
{
    /// <summary>Paging of a level's members in the grid.</summary>
    public class TPagerSettings
    {
        private int fLinesInPage = 10;

        public bool AllowPaging { get; set; }

        public int LinesInPage
        {
            get { return fLinesInPage; }
            set { if (value > 0) fLinesInPage = value; }
        }
    }
}
