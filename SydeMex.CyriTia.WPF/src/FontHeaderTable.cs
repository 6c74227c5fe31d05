/*
 * Header values: flags, units per em, a bounding box held as shorts, and macStyle.
 */
namespace SydeMex.CyriTia.WPF {
	internal struct FontHeaderTable {
		public int flags;
		public int unitsPerEm;
		public short xMin;
		public short yMin;
		public short xMax;
		public short yMax;
		public int macStyle;
	}
}
