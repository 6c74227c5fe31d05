/*
 * Loads images for the desktop UI from one embedded resource set, which is created once in the
 * static constructor and then shared by every lookup. The type-based overload maps a .NET type to
 * a resource name and passes it to the name-based overload, which hands that name and the shared
 * manager to a common helper.
 */
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using System;
using System.Resources;
using System.Runtime.CompilerServices;

using Common = SydeMex.CyriTia.WinForms.Common;
using System.Drawing;

namespace SydeMex.WinForms.Desktop
{
    class TCommonD
    {
        static System.Resources.ResourceManager rmd;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TCommonD()
        {
            rmd = new System.Resources.ResourceManager("SydeMex.CyriTia.WPF.Desktop.OLAPRes", typeof(TCommonD).Assembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Image GetResBitmap(String ResourceName)
        {
            return Common::TCommon.GetResBitmap(rmd, ResourceName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Image GetResBitmap(Type t)
        {
            // The checks run in this order and the first match wins, so a type that several checks
            // accept gets the earliest image.
            if (Info.IsDateTime(t))
            {
                return GetResBitmap("Control_TimerDIS");
            }
            else if (Info.IsString(t))
            {
                return GetResBitmap("IsString");
            }
            else if (Info.IsNumeric(t))
            {
                return GetResBitmap("IsNumeric");
            }
            else if (t == typeof(bool))
            {
                return GetResBitmap("IsBool");
            }
            else if (t == typeof(byte[]))
            {
                return GetResBitmap("IsBLOB");
            }
            // A type that no branch matches gets a placeholder image from a helper that is not
            // given rmd.
            return Common::TCommonWF.GetResBitmap("hoEmpty");
        }
    }
}
