// Stand-in for the charting library's batch-update helper used by SydeMex.CyriTia.WPF.Chart.
namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Counts nested BeginInit/EndInit calls. Leaving the outermost level runs DoInit, which raises
    /// OnDoInit and then OnInvalidate when an invalidation was held back during the update.
    /// </summary>
    public class TBatchCommand : IBatchCommand
    {
        private int fLevel;
        private bool fInvalid;

        public event EventHandler OnDoInit;
        public event EventHandler OnInvalidate;

        public bool IsUpdate
        {
            get { return fLevel > 0; }
        }

        public void BeginInit()
        {
            fLevel++;
        }

        public void EndInit()
        {
            if (fLevel > 0 && --fLevel == 0)
                DoInit();
        }

        public void DoInit()
        {
            OnDoInit?.Invoke(this, EventArgs.Empty);
            if (fInvalid)
            {
                fInvalid = false;
                OnInvalidate?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void Invalidate()
        {
            if (IsUpdate)
                fInvalid = true;
            else
                OnInvalidate?.Invoke(this, EventArgs.Empty);
        }
    }
}
