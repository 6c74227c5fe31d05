/*
 * Flags enum that chooses whether the selector works with animations or with easings.
 */
using System;

namespace Telerik.QSF.WP
{
    [Flags]
    public enum AnimationSelectorMode
    {
        Animations = 0,
        Easings = 1,
    }
}
