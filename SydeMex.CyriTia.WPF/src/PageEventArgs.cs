/*
 * Carries the page chosen in a Pager with the zero-based index of its first item and the number of
 * items on it, all fixed at construction.
 */
using System;

namespace SydeMex.CyriTia.WPF
{
	public class PageEventArgs : EventArgs
	{
		internal PageEventArgs(int current, int from, int cnt)
		{
			CurrentPage = current;
			ShowFrom = from;
			ShowCount = cnt;
		}

		int fCurrentPage;
		public int CurrentPage
		{
			get { return fCurrentPage; }
			private set { fCurrentPage = value; }
		}
		int fShowFrom;
		public int ShowFrom
		{
			get { return fShowFrom; }
			private set { fShowFrom = value; }
		}
		int fShowCount;
		public int ShowCount
		{
			get { return fShowCount; }
			private set { fShowCount = value; }
		}
	}


}
