using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The cube a grid holds: its dimensions, measures and levels, and its active state. The
    /// desktop cube and the server cube derive from it and say what activating means.
    /// </summary>
    public abstract class TCyriTia
    {
        internal bool FActive;
        internal TCubeDimensions FDimensions;
        internal TCubeMeasures fMeasures;

        /// <summary>Every level of every hierarchy; a level's fID is its index here.</summary>
        internal List<TCubeLevel> FLevelsList = new List<TCubeLevel>();

        protected TCyriTia()
        {
            FDimensions = new TCubeDimensions(this);
            fMeasures = new TCubeMeasures(this);
        }

        public bool Active
        {
            get { return FActive; }
            set { if (value != FActive) SetActive(value); }
        }

        public TCubeDimensions Dimensions
        {
            get { return FDimensions; }
        }

        public TCubeMeasures Measures
        {
            get { return fMeasures; }
        }

        /// <summary>Names the product the cube belongs to (RadarUtils.rsWpfDesktop for the desktop cube).</summary>
        internal abstract string GetProductID();

        /// <summary>Opens or closes the cube; sets FActive when done.</summary>
        protected abstract void SetActive(bool Value);

        /// <summary>
        /// Rebuilds FLevelsList from the hierarchies, numbering each level by its position.
        /// </summary>
        internal void RebuildLevelsList()
        {
            FLevelsList.Clear();
            foreach (TCubeDimension d in FDimensions)
                foreach (TCubeHierarchy h in d.Hierarchies)
                    foreach (TCubeLevel l in h.Levels)
                    {
                        l.fID = FLevelsList.Count;
                        FLevelsList.Add(l);
                    }
        }
    }
}
