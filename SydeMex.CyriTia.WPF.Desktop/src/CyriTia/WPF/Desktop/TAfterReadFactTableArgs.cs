namespace SydeMex.CyriTia.WPF.Desktop
{
    public class TAfterReadFactTableArgs : TTableEventArgs
    {
        internal int fProcessedRecords;

        /// <summary>The number of fact records read.</summary>
        public int ProcessedRecords
        {
            get { return fProcessedRecords; }
        }
    }
}
