/*
 * Flags for which application menu items to show, plus a separate application bar button enum
 * whose values are also powers of two.
 */
using System;

namespace Telerik.QSF.WP
{
    [Flags]
    public enum ApplicationMenuItems
    {
        None = 0,
        Info = 1,
        Favorites = 2,
        Feedback = 4,
        Purchase = 8,
        Share = 16,
    };
    public enum ApplicationBarButtons
    {
        None = 0,
        Search = 1,
        Cancel = 2,
        ViewCode = 4,
    };
}
