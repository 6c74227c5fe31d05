/*
 * Keeps a list of IChanged items plus a separate list of those marked as changed. It copies
 * DataTemp into DataReal for each flagged item and can then clear the marks. Add fills only the
 * full list; ListChanged is filled from outside.
 */
using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WinForms.Common
{
	internal class TListPropertyes : IDisposable
	{
		private List<IChanged> FList;

		private List<IChanged> FListChanged;

		internal List<IChanged> ListChanged
		{
			get
			{
				return FListChanged;
			}
			set
			{
				FListChanged = value;
			}
		}

		public TListPropertyes(int ACount)
		{
			FList = new List<IChanged>(ACount);
			FListChanged = new List<IChanged>(ACount);
		}

		public void Add(IChanged AChanged)
		{
			FList.Add(AChanged);
		}

		public void SetALL()
		{
			for (int i = 0; i < FListChanged.Count; i++)
			{
				FListChanged[i].Changed = false;
			}
			FListChanged.Clear();
		}

		/// <summary>
		/// Reads each item's Changed flag, so it must run before SetALL, which clears those flags.
		/// </summary>
		public void ReplaceChangedSoureses()
		{
			for (int i = 0; i < FList.Count; i++)
			{
				if (FList[i].Changed)
				{
					FList[i].DataReal = FList[i].DataTemp;
				}
			}
		}

		public void Clear()
		{
			FList.Clear();
			FListChanged.Clear();
		}

		public bool ChangedAny()
		{
			return FListChanged.Count != 0;
		}

		/// <summary>
		/// After Dispose FList is null, so Add, ReplaceChangedSoureses and Clear will throw;
		/// ListChanged is left untouched.
		/// </summary>
		public void Dispose()
		{
			for (int i = 0; i < FList.Count; i++)
			{
				FList[i] = null;
			}
			FList.Clear();
			FList = null;
		}
	}
}
