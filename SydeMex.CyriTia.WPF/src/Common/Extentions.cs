/*
 * Bridges GDI+ images to WPF: a System.Drawing.Image is encoded as PNG into memory and decoded
 * into a frozen BitmapImage, which can then be wrapped in an Image control; a separate helper
 * reads the indent of grid cells.
 */
using Controls = System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Security;

namespace SydeMex.CyriTia.WPF.Common
{
	public static class Extentions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static BitmapImage ConvertTo(Stream AByteStream)
		{
			// Rewinds first so decoding starts at the first byte even if the caller left the
			// stream at its end.
			AByteStream.Position = 0;
			BitmapImage bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.StreamSource = AByteStream;
			bitmap.EndInit();
			// Freezing makes the bitmap read-only and usable from threads other than the one that
			// built it.
			bitmap.Freeze();
			return bitmap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Controls.Image ConvertToImage(this System.Drawing.Image AImage)
		{
			ImageSource src = AImage.ConvertToImageSource();
			Controls.Image image = new Controls.Image() { Source = src };
			return image;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Controls.Image ConvertToImage(this ImageSource AImageSource)
		{
			Controls.Image image = new Controls.Image() { Source = AImageSource };
			return image;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ImageSource ConvertToImageSource(this System.Drawing.Image AImage)
		{
			MemoryStream ms = new MemoryStream();
			// PNG is lossless and keeps the alpha channel, so the WPF copy has the same pixels as
			// the source.
			AImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			ms.Position = 0;
			return ConvertTo(ms);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte IndentOfCell(this ICell cell)
		{
			// Level cells are checked first, so a cell that implements both interfaces reports its
			// level indent; any other cell gets 0.
			if (cell is ILevelCell)
				return (cell as ILevelCell).Indent;

			if (cell is IMemberCell)
				return (cell as IMemberCell).Indent;

			return 0;
		}
	}
}
