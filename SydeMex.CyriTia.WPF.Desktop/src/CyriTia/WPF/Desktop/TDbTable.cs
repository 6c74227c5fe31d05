/*
 * Defines two small value types: TPageItem, which pairs a string key with a size and a uint value
 * and sorts by key alone, and TBookmark, which holds a page id, an index and a uint value.
 */
using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Desktop
{
	internal struct TPageItem : IComparable<TPageItem>
	{
		internal string Key;
		internal uint KeySize;
		internal uint Value;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal TPageItem(string key, uint keySize, uint value)
		{
			this.Key = key;
			this.KeySize = keySize;
			this.Value = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int CompareTo(TPageItem other)
		{
			// Uses the culture-sensitive string.CompareTo and ignores KeySize and Value; a null
			// Key on this item throws.
			return this.Key.CompareTo(other.Key);
		}
	}

	internal struct TBookmark
	{
		internal int fPageID;
		internal int fIndex;
		internal uint fValue;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal TBookmark(int PageID, int Index, uint Value)
		{
			fPageID = PageID;
			fIndex = Index;
			fValue = Value;
		}
	}
}
