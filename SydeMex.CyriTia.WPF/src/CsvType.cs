/*
 * Picks the CSV field separator; comma-delimited is the zero default.
 */
namespace SydeMex.CyriTia.WPF {
	internal enum CsvType {
		CommaDelimited = 0,
		SemicolonDelimited = 1,
		TabDelimited = 2,
	}
}
