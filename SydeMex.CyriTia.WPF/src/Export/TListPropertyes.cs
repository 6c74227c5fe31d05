/*
 * Tracks a set of IChanged items along with a separate list of the ones that have changed, and
 * moves pending values into place. Items enter the full list only through Add, while the changed
 * list is filled by whoever holds ListChanged. ReplaceChangedSoureses copies DataTemp into
 * DataReal for every item whose Changed flag is set. SetALL then clears the flag on the items in
 * the changed list and empties that list, so running SetALL first would make the copy skip those
 * items.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel.Com2Interop;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using System.Collections.Generic;


    namespace SydeMex.CyriTia.WPF.Export
    {
            internal class TListPropertyes : IDisposable
            {
                /// <summary>
                /// Список элементов
                /// </summary>
                List<IChanged>
                    FList;
				/// <summary>
				/// This class never fills this list; callers add to it through ListChanged, and
				/// ChangedAny looks only at this list, not at the Changed flags of items in FList.
				/// </summary>
				List<IChanged>
                    FListChanged;

                internal List<IChanged> ListChanged
                {
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    get { return FListChanged; }
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    set { FListChanged = value; }
                }

                /// <summary>
                /// ACount is only the starting capacity of both lists, and both start empty; a
                /// negative value makes the List constructor throw.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public TListPropertyes(int ACount)
                {
                    FList = new List<IChanged>(ACount);
					FListChanged = new List<IChanged>(ACount);
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Add(IChanged AChanged)
                {
                    FList.Add(AChanged);
                }

                /// <summary>
                /// Resets only the items held in the changed list; an item flagged in the full list
                /// but never added there keeps its flag.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetALL()
                {
                    for (int i = 0; i < FListChanged.Count; i++)
                    {
                        FListChanged[i].Changed = false;
                    }
					FListChanged.Clear();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
                public void ReplaceChangedSoureses()
                {
                    for (int i = 0; i < FList.Count; i++)
                    {
                        if (FList[i].Changed) FList[i].DataReal = FList[i].DataTemp;
                    }
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Clear()
                {
                    FList.Clear();
					FListChanged.Clear();
				}

                [MethodImpl(MethodImplOptions.NoInlining)]
                public bool ChangedAny()
                {
                    return FListChanged.Count != 0;
                }

                /// <summary>
                /// Empties and drops only the full list, so afterwards Add, Clear and
                /// ReplaceChangedSoureses reach a null FList.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void Dispose()
                {
                    for (int i = 0; i < FList.Count; i++)
                        FList[i] = null;
                    FList.Clear();
                    FList = null;
                }
            }
    }
