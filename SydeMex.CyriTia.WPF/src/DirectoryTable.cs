/*
 * One directory entry: a tag plus its checksum, offset and length as ints.
 */
namespace SydeMex.CyriTia.WPF {
	internal struct DirectoryTable {
		public string Tag;
		public int Checksum;
		public int Offset;
		public int Length;
	}
}
