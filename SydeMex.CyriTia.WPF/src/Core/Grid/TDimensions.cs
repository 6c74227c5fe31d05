/*
 * Keeps a grid's dimensions and resolves hierarchies and levels from names. Each lookup walks the
 * dimensions and their hierarchies in list order and returns the first match, trying a bracketed
 * unique-name suffix before a case-insensitive display-name match.
 */
using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>The dimensions of a grid, with lookups of hierarchies and levels by name.</summary>
    public class TDimensions : List<TDimension>
    {
        internal TCustomOLAPGrid FGrid;

        internal TDimensions(TCustomOLAPGrid AGrid)
        {
            FGrid = AGrid;
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }

        private static string Strip(string s)
        {
            s = s.Trim();
            // Only a single bracketed name loses its brackets: "[Year]" becomes "Year", while
            // "[Time].[Year]" stays whole.
            if (s.StartsWith("[") && s.EndsWith("]") && s.IndexOf("].[", StringComparison.Ordinal) < 0) s = s.Substring(1, s.Length - 2);
            return s;
        }

        /// <summary>The hierarchy with this unique name ("[Dim].[Hier]", or "[Hier]" for a hierarchy's own name); null when none.</summary>
        public THierarchy FindHierarchy(string UniqueName)
        {
            if (string.IsNullOrEmpty(UniqueName)) return null;
            // The suffix pass needs a leading "[", so "[Date]" matches "[Time].[Date]";
            // unbracketed names go straight to the display-name pass.
            foreach (TDimension d in this)
                foreach (THierarchy h in d.Hierarchies)
                    if (h.UniqueName != null && h.UniqueName.EndsWith(UniqueName, StringComparison.OrdinalIgnoreCase) && UniqueName.StartsWith("[")) return h;
            string s = Strip(UniqueName);
            foreach (TDimension d in this)
                foreach (THierarchy h in d.Hierarchies)
                    if (string.Equals(h.DisplayName, s, StringComparison.OrdinalIgnoreCase)) return h;
            return null;
        }

        public THierarchy FindHierarchyByDisplayName(string DisplayName)
        {
            foreach (TDimension d in this)
            {
                THierarchy h = d.Hierarchies.FindByDisplayName(DisplayName);
                if (h != null) return h;
            }
            return null;
        }

        /// <summary>The level with this unique name ("[Dim].[Hier].[Level]"); null when none.</summary>
        public TLevel FindLevel(string UniqueName)
        {
            if (string.IsNullOrEmpty(UniqueName)) return null;
            string s = Strip(UniqueName);
            foreach (TDimension d in this)
                foreach (THierarchy h in d.Hierarchies)
                {
                    if (h.CubeHierarchy == null) continue;
                    // A cube level matches by unique-name suffix for a bracketed name, or by
                    // display name when the name has no "].[".
                    foreach (TCubeLevel cl in h.CubeHierarchy.Levels)
                        if (cl.UniqueName.EndsWith(UniqueName, StringComparison.OrdinalIgnoreCase) && UniqueName.StartsWith("[")
                            || (!UniqueName.Contains("].[") && string.Equals(cl.DisplayName, s, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Levels stay null until InitHierarchy runs, and grid levels are built
                            // in the cube levels' order, so the cube index picks the matching grid
                            // level.
                            h.InitHierarchy(-1);
                            return h.Levels[h.CubeHierarchy.Levels.IndexOf(cl)];
                        }
                }
            return null;
        }
    }
}
