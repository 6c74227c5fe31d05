/*
 * Two read-only event-argument classes carry radar-list references to event handlers: one wraps a
 * single TRadarListItem, the other pairs a TRadarListItem with a TRadarList. Each takes its
 * references in the constructor and exposes them only through getters, so a handler always sees
 * exactly what the raiser passed.
 */
namespace SydeMex.WinForms.Desktop
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class TEventDrawRadarListItemArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor and never changed afterwards; a null argument is stored
        /// and returned unchanged, so handlers should be ready for null.
        /// </summary>
        private TRadarListItem _RadarListItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TEventDrawRadarListItemArgs(TRadarListItem ARadarListItem)
        {
            this._RadarListItem = ARadarListItem;
        }

        public TRadarListItem RadarListItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._RadarListItem;
            }
        }
    }

    internal class TEventMouseItemDownArgs : EventArgs
    {
        private TRadarListItem _RadarListItem;
        private TRadarList _RadarList;

        internal TRadarListItem RadarListItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._RadarListItem;
            }
        }

        internal TRadarList RadarList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._RadarList;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TEventMouseItemDownArgs(TRadarListItem ARLI, TRadarList ARL)
        {
            this._RadarListItem = ARLI;
            // The item and the list are stored independently; nothing here checks that the item
            // belongs to that list.
            this._RadarList = ARL;
        }
    }
}
