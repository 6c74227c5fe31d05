/*
 * Plain record of minimum and maximum width and height, set in that order by its constructor.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
	public struct TSizeConstraintsRec
	{
		public int MinWidth;

		public int MinHeight;

		public int MaxWidth;

		public int MaxHeight;

		public TSizeConstraintsRec(int iw, int ih, int mw, int mh)
		{
			MinWidth = iw;
			MinHeight = ih;
			MaxWidth = mw;
			MaxHeight = mh;
		}
	}
}
