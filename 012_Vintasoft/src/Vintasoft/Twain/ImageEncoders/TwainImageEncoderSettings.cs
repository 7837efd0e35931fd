/*
 * Base class for per-format encoder settings, with a factory that picks the settings subclass from
 * a file name's extension.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Vintasoft.Twain.ImageEncoders
{
	[ComVisible(true)]
	public class TwainImageEncoderSettings
	{
		public TwainImageEncoderSettings()
		{
		}

		internal static TwainImageEncoderSettings CreateForFileExtension(string imageFileName)
		{
			// Upper-casing makes the match case-insensitive, so "scan.Tif" yields TIFF settings; a
			// name without an extension gives an empty string and falls to the default.
			string imageExtension = Path.GetExtension(imageFileName).ToUpperInvariant();

			switch (imageExtension)
			{
				case ".BMP":
					return new TwainBmpEncoderSettings();
				case ".GIF":
					return new TwainGifEncoderSettings();
				case ".PNG":
					return new TwainPngEncoderSettings();
				case ".JPG":
				case ".JPEG":
					return new TwainJpegEncoderSettings();
				case ".TIF":
				case ".TIFF":
					return new TwainTiffEncoderSettings();
				case ".PDF":
					return new TwainPdfEncoderSettings();
				default:
					throw new NotSupportedException(EncodedStrings.EncodedStringTable.DecodeAt17918Len64());
			}
		}
	}
}
