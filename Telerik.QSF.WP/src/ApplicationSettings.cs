/*
 * Holds user state as plain read/write properties: a tracking flag, the last saved version string,
 * the selected example group and example indices, a search string and a list of favorites. The
 * properties do no validation, so indices are kept as given and are not checked against any range.
 * Favorites is read-only, so callers change its contents in place instead of replacing it.
 */
using Telerik.QSF;
using System.Collections.Generic;

namespace Telerik.QSF.WP
{
    public class ApplicationSettings
    {
        public ApplicationSettings()
        {
            // Favorites has no setter, so the list created here is the one callers add to and
            // remove from, and it is never null after this constructor.
            this.favorites = new List<string>();
        }

        private List<string> favorites;
        private string searchString;

        private int selectedExampleGroupIndex;
        private int selectedExampleIndex;
        private bool isTracked;
        private string lastSavedVersion;

        public bool IsTracked
        {
            get
            {
                return this.isTracked;
            }
            set
            {
                this.isTracked = value;
            }
        }

        public string LastSavedVersion
        {
            get
            {
                return this.lastSavedVersion;
            }
            set
            {
                this.lastSavedVersion = value;
            }
        }

        public int SelectedExampleIndex
        {
            get
            {
                return this.selectedExampleIndex;
            }
            set
            {
                this.selectedExampleIndex = value;
            }
        }

        public int SelectedExampleGroupIndex
        {
            get
            {
                return this.selectedExampleGroupIndex;
            }
            set
            {
                this.selectedExampleGroupIndex = value;
            }
        }

        public string SearchString
        {
            get
            {
                return this.searchString;
            }
            set
            {
                this.searchString = value;
            }
        }

        public List<string> Favorites
        {
            get
            {
                return this.favorites;
            }
        }
    }
}
