/*
 * XML namespace URIs bound to the x and ss prefixes of spreadsheet XML.
 */
namespace SydeMex.Common.Excel {
	internal static class Namespaces {
		public const string x = "urn:schemas-microsoft-com:office:excel";
		public const string ss = "urn:schemas-microsoft-com:office:spreadsheet";
	}
}
