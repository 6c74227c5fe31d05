namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A category value of a point: the member it stands for and the text shown for it.</summary>
    internal class PointWrapper
    {
        internal PointWrapper(TMember AMember, string AText)
        {
            Member = AMember;
            Text = AText;
        }

        public TMember Member { get; private set; }
        public string Text { get; private set; }

        /// <summary>Category axes group and label points by this text.</summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
