/*
 * Stores a System.Drawing.Image as Base64 text for XML: the constructor takes the byte array the
 * image reports under the serialization entry "Data", and GetBack decodes that text and loads an
 * image from the bytes.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
using System.IO;
using SydeMex.CyriTia.WPF.Export;
using System.Windows.Media;
using System.Runtime.Serialization;

namespace SydeMex.Common
{
	public class TxmlImage : TxmlWrapper<System.Drawing.Image>
  {
		[DefaultValue("")]
		public string Data;

		public TxmlImage()
		{
		}

		public TxmlImage(System.Drawing.Image AImage)
		{
			Data = null;
			// A null image, or any exception while reading its serialization data, leaves Data
			// null, so GetBack then returns null.
			if (AImage == null)
				return;
			try
			{
				SerializationInfo si = new SerializationInfo(AImage.GetType(), new System.Runtime.Serialization.FormatterConverter());
				(AImage as ISerializable).GetObjectData(si, default(StreamingContext));
				byte[] b = si.GetValue("Data", typeof(byte[])) as byte[];
				Data = Convert.ToBase64String(b);
			}
			catch (InvalidOperationException)
			{
				Data = null;
			}
			catch (Exception)
			{
				Data = null;
			}
		}

		public override System.Drawing.Image GetBack()
		{
			if (String.IsNullOrEmpty(Data))
				return null;
			byte[] bytes = Convert.FromBase64String(Data);
			System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(bytes));
			return image;
		}
	}
}
