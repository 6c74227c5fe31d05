/*
 * Describes one show mode of a measure by its type, caption and visibility, with a unique name by
 * which TMeasureShowModes.Find can locate it; changing visibility redoes the grid layout.
 */
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A way to show a measure's values (as is, as percents of totals, as ranks, by an event, by time intelligence).</summary>
    public class TMeasureShowMode
    {
        internal TMeasure FMeasure;
        internal TMeasureShowModeType FMode;
        internal string FCaption;
        internal bool FVisible;
        internal string fUniqueName;
        internal TIntelligence fIntelligence;

        internal TMeasureShowMode(TMeasure AMeasure, TMeasureShowModeType AMode, string ACaption, bool AVisible)
        {
            FMeasure = AMeasure;
            FMode = AMode;
            FCaption = ACaption;
            FVisible = AVisible;
            // Event modes are named by their caption and the others by their enum name, so
            // smRowRank gets "smRowRank"; a later Caption change leaves this name as it was.
            fUniqueName = AMode == TMeasureShowModeType.smSpecifiedByEvent ? ACaption : AMode.ToString();
        }

        public TMeasure Measure { get { return FMeasure; } }
        public TMeasureShowModeType Mode { get { return FMode; } }
        public string UniqueName { get { return fUniqueName; } }

        public string Caption
        {
            get { return FCaption; }
            set { FCaption = value; }
        }

        public bool Visible
        {
            get { return FVisible; }
            set
            {
                // Unchanged values return early, so LayoutChanged runs only on a real change and
                // only when the measure has a grid.
                if (FVisible == value) return;
                FVisible = value;
                TCustomOLAPGrid g = FMeasure.Grid;
                if (g != null) g.LayoutChanged();
            }
        }

        public override string ToString()
        {
            return FCaption;
        }
    }
}
