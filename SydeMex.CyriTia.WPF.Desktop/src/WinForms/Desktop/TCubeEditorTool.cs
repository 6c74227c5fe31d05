/*
 * Resets a BI member type set to the default members and turns a member type into a name.
 * ResetDefaultBIMembers empties the caller's set first, so afterwards the set holds only defaults
 * flagged ShowDef.
 */
using System;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;
using SysCommon = SydeMex.CyriTia.WinForms.Common.TCommon;

namespace SydeMex.WinForms.Desktop
{
    class TCubeEditorTool
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TCubeEditorTool()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetDefaultBIMembers(ref TrsBITypeSet ABIMembersTypeSet)
        {
            ABIMembersTypeSet.Clear();
            foreach (TMemberData MD in TDefMembers.Members)
            {
                if (MD.ShowDef)
                {
                    // What gets added is the entry FindByBIMember returns for MD's member type,
                    // not MD itself.
                    ABIMembersTypeSet.AddMemberData(TDefMembers.FindByBIMember(MD.BIMembersType));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String NameBy(TBIMembersType ABIMembersType)
        {
            // The name is just the value's own ToString text, with no lookup.
            return ABIMembersType.ToString();
        }
    }
}
