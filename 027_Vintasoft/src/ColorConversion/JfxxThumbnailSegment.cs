/*
 * Reads and writes a thumbnail held in an APP0 segment and converts it to and from a
 * VintasoftImage. ReadContent checks the identifier, records the format byte and where the
 * thumbnail bytes start, and finds the width and height, either from an embedded JPEG or from the
 * first two data bytes. ToImage and Write load those bytes from the source on first use and
 * restore the stream position, while SetImage replaces them with freshly built bytes. In the
 * bitmap formats the data block is the width byte, the height byte, a 768-byte palette for the
 * indexed case, then the pixel rows.
 */
namespace ColorConversion
{
	using System;
	using System.Drawing;
	using System.IO;
	using Vintasoft.Imaging;
	using Vintasoft.Imaging.Codecs.Decoders;
	using Vintasoft.Imaging.Codecs.ImageFiles;
	using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
	using Vintasoft.Imaging.ImageProcessing;

	/// <summary>
	/// JFXX_ marker segment.
	/// </summary>
	internal partial class JfxxThumbnailSegment : ApplicationSegment
	{

		#region Thumbnail format.
		enum ThumbnailFormat : int
		{
			/// <summary>
			/// Thumbnail stored as JPEG file.
			/// </summary>
			Jpeg = 0x10,

			/// <summary>
			/// Thumbnail stored using one index byte per pixel.
			/// </summary>
			Indexed8 = 0x11,

			/// <summary>
			/// Thumbnail stored using three RGB bytes per pixel.
			/// </summary>
			Bgr24 = 0x13
		}
		#endregion

		/// <summary>
		/// Raw format code read from or written to the segment; a code outside ThumbnailFormat
		/// leaves width and height unset, so ToImage returns null for it.
		/// </summary>
		byte thumbnailFormat;
		int thumbnailWidth;
		int thumbnailHeight;
		static byte[] identifier = new byte[] { 0x4A, 0x46, 0x58, 0x58, 0x00 };


			internal JfxxThumbnailSegment(ImageFileSource source)
			  : base(source, JpegMarker.APP0)
		{
		}


		#region Properties and methods

		[System.Runtime.CompilerServices.SpecialName]
		internal override int GetLength()
		{
			// Counts the length field, identifier, format byte and data; for a 16 by 8 RGB
			// thumbnail the data is 2 + 384 = 386 bytes, giving 2 + 5 + 1 + 386 = 394.
			return 2 + identifier.Length + 1 + dataLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal byte GetFormat()
		{
			return thumbnailFormat;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetWidth()
		{
			return thumbnailWidth;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetHeight()
		{
			return thumbnailHeight;
		}

		internal bool HasThumbnailData()
		{
			return dataLength > 0;
		}

		#endregion

		#region Methods

		internal override void ReadContent()
		{
			if (!HasIdentifier(source.Stream))
				return;

			length = source.ReadUInt16();
			source.Position += identifier.Length;

			thumbnailFormat = source.ReadByte();// Image format.
			// The data offset points just past the format byte, so in the bitmap formats the data
			// begins with the width and height bytes read below.
			dataOffset = source.Position;// data offset.
			// Example: length 100 gives 100 - 2 - 5 - 1 = 92 data bytes; a shorter segment is
			// clamped to zero.
			dataLength = length - 2 - identifier.Length - 1;
			if (dataLength < 0)
				dataLength = 0;

			switch ((ThumbnailFormat)thumbnailFormat)
			{
				case ThumbnailFormat.Jpeg:// JPEG data contain as thumbnail.
					// The embedded JPEG bytes are read and opened only to take the page width and
					// height; they are not kept in data.
					byte[] jpegData = source.ReadBytes(dataLength);
					using (MemoryStream ms = new MemoryStream(jpegData))
					using (JpegFile jpegFile = new JpegFile(ms))
					{
						thumbnailWidth = jpegFile.Page.Width;
						thumbnailHeight = jpegFile.Page.Height;
					}
					break;
				case ThumbnailFormat.Indexed8:// Bitmap data contain as 8-bit thumbnail.
				case ThumbnailFormat.Bgr24:// Bitmap data contain as 24-bit thumbnail.
					thumbnailWidth = source.ReadByte();
					thumbnailHeight = source.ReadByte();
					break;
			}

			// Seeks to the segment end because the JPEG case reads all the data while the bitmap
			// cases read only two bytes.
			source.Position = startPosition + length;// prevents reading file beyond segment
		}

		internal override bool IsValid()
		{
			return true;
		}

		internal override void Write(ImageFileSource destination)
		{
			base.Write(destination);

			destination.WriteBytes(identifier, 0, identifier.Length);
			destination.WriteByte(thumbnailFormat);

			// The thumbnail bytes are pulled lazily from the source at dataOffset, and the source
			// position is put back so reading elsewhere is not disturbed.
			if (data == null && HasThumbnailData())
			{
				long oldPos = source.Position;
				// go to reserved data begin position
				source.Position = dataOffset;
				// load reserved data
				data = source.ReadBytes(dataLength);
				// return old position
				source.Position = oldPos;
			}
			if (data != null)
				destination.WriteBytes(data, 0, data.Length);
		}


		/// <summary>
		/// Converts thumbnail to VintasoftImage.
		/// </summary>
		/// <returns>The bitmap containing thumbnail.</returns>
		internal VintasoftImage ToImage()
		{
			if (!HasThumbnailData() || thumbnailWidth * thumbnailHeight <= 0)
				return null;

			VintasoftImage image = null;

			// If this segment is read from stream, but the reserved data bytes are not read in memory.
			if (data == null)
			{
				long oldPos = source.Position;
				// go to reserved data begin position
				source.Position = dataOffset;
				// load reserved data
				data = source.ReadBytes(dataLength);
				// return old position
				source.Position = oldPos;
			}

			switch ((ThumbnailFormat)thumbnailFormat)
			{
				case ThumbnailFormat.Jpeg:// JPEG data contain as thumbnail.
					MemoryStream thumbnailStream = new MemoryStream(data);
					JpegDecoder jpegDecoder = new JpegDecoder(thumbnailStream);
					image = jpegDecoder.GetImage(0);
					thumbnailStream.Close();
					break;

				case ThumbnailFormat.Indexed8:// Bitmap data contain as 8-bit thumbnail.
					// The indexed layout needs 2 size bytes, 256 RGB palette entries and one byte
					// per pixel; a 16 by 8 thumbnail needs 2 + 768 + 128 = 898 bytes, and shorter
					// data gives null.
					if (data.Length < 256L * 3 + 2 + (long)thumbnailWidth * thumbnailHeight)
						return null;
					//load palette
					int[] colors = new int[256];
					for (int i = 0; i < 256; i++)
						colors[i] = (int)(0xFF << 24 | (uint)data[i * 3 + 2] << 16 | (uint)data[i * 3 + 3] << 8 | data[i * 3 + 4]);

					// create image
					image = new VintasoftImage(thumbnailWidth, thumbnailHeight, PixelFormat.Indexed8);
					PixelManipulator manipulator = image.OpenPixelManipulator();
					manipulator.LockPixelsForSerialAccess(new Rectangle(0, 0, thumbnailWidth, thumbnailHeight), BitmapLockMode.Write, image.PixelFormat);
					byte[] imageData = manipulator.SerialBuffer;
					// write image data
					int srcPos = 256 * 3 + 2;
					int rowLength = thumbnailWidth;
					for (int y = 0; y < thumbnailHeight; y++)
					{
						// Each row is copied into the serial buffer before WriteRowAndMoveToNext
						// advances; source rows are tightly packed at width bytes each.
						Array.Copy(data, srcPos, imageData, 0, rowLength);
						manipulator.WriteRowAndMoveToNext();
						srcPos += rowLength;
					}
					manipulator.UnlockPixels();
					image.ClosePixelManipulator(true);

					// set colors
					image.Palette.SetColors(colors);
					break;
				case ThumbnailFormat.Bgr24:// Bitmap data contain as 24-bit thumbnail.
					if (data.Length < 2L + 3L * thumbnailWidth * thumbnailHeight)
						return null;
					image = new VintasoftImage(thumbnailWidth, thumbnailHeight, PixelFormat.Bgr24);
					manipulator = image.OpenPixelManipulator();
					manipulator.LockPixelsForSerialAccess(new Rectangle(0, 0, thumbnailWidth, thumbnailHeight), BitmapLockMode.Write, image.PixelFormat);
					// write image data
					imageData = manipulator.SerialBuffer;
					srcPos = 2;
					rowLength = 3 * thumbnailWidth;
					for (int y = 0; y < thumbnailHeight; y++)
					{
						Array.Copy(data, srcPos, imageData, 0, rowLength);
						// Stored pixels are red, green, blue, while the Bgr24 buffer puts blue
						// first, so bytes 0 and 2 of each pixel are swapped.
						for (int x = 0; x < rowLength; x += 3)
						{
							byte t = imageData[x];
							imageData[x] = imageData[x + 2];
							imageData[x + 2] = t;
						}
						manipulator.WriteRowAndMoveToNext();
						srcPos += rowLength;
					}
					manipulator.UnlockPixels();
					image.ClosePixelManipulator(true);
					break;
			}

			return image;
		}

		/// <summary>
		/// Sets the thumbnail.
		/// </summary>
		internal void SetImage(VintasoftImage image)
		{
			if (image == null)
			{
				dataLength = 0;
				thumbnailHeight = 0;
				thumbnailWidth = 0;
				data = null;
				return;
			}

			PixelFormat targetFormat = PixelFormat.Undefined;
			// Formats the segment cannot store are converted first: low-bit indexed formats to
			// Indexed8, Gray16 to Gray8, and other RGB depths to Bgr24.
			switch (image.PixelFormat)
			{
				case PixelFormat.Indexed1:
				case PixelFormat.BlackWhite:
				case PixelFormat.Indexed4:
					targetFormat = PixelFormat.Indexed8;
					break;
				case PixelFormat.Gray16:
					targetFormat = PixelFormat.Gray8;
					break;
				case PixelFormat.Bgr555:
				case PixelFormat.Bgr565:
				case PixelFormat.Bgr32:
				case PixelFormat.Bgra32:
				case PixelFormat.Bgr48:
				case PixelFormat.Bgra64:
					targetFormat = PixelFormat.Bgr24;
					break;
			}
			if (targetFormat != PixelFormat.Undefined)
			{
				ChangePixelFormatCommand command = new ChangePixelFormatCommand(targetFormat);
				image = command.Execute(image);
			}

			if (image.Width > 255 || image.Height > 255)
				throw new ArgumentOutOfRangeException("image");
			thumbnailWidth = image.Width;
			thumbnailHeight = image.Height;

			int rowLength = 0;

			switch (image.PixelFormat)
			{
				case PixelFormat.Indexed8:
				case PixelFormat.Gray8:
					thumbnailFormat = 0x11;
					dataLength = 256 * 3 + 2 + thumbnailWidth * thumbnailHeight;
					rowLength = thumbnailWidth;
					break;
				case PixelFormat.Bgr24:
					thumbnailFormat = 0x13;
					dataLength = 2 + 3 * thumbnailWidth * thumbnailHeight;
					rowLength = 3 * thumbnailWidth;
					break;
			}
			data = new byte[dataLength];
			data[0] = (byte)thumbnailWidth;
			data[1] = (byte)thumbnailHeight;

			// store palette
			int dataPosition = 2;
			// Palette entries are split into red, green and blue bytes at 2 + 3i, mirroring how
			// ToImage rebuilds them; at most 256 entries are stored, and the pixels then start at
			// 770.
			if (image.Palette.ColorCount > 0)
			{
				int[] colors = image.Palette.GetAsArray();
				for (int i = 0; i < 256 && i < colors.Length; i++)
				{
					int num = colors[i];
					data[i * 3 + 2] = (byte)(num >> 16 & 255);
					data[i * 3 + 3] = (byte)(num >> 8 & 255);
					data[i * 3 + 4] = (byte)(num & 255);
				}
				dataPosition += 256 * 3;
			}

			// store image data
			PixelManipulator manipulator = image.OpenPixelManipulator();
			manipulator.LockPixelsForSerialAccess(new Rectangle(0, 0, thumbnailWidth, thumbnailHeight), BitmapLockMode.Read, image.PixelFormat);
			byte[] imageData = manipulator.SerialBuffer;

			for (int y = 0; y < thumbnailHeight; y++)
			{
				manipulator.ReadRowAndMoveToNext();
				Array.Copy(imageData, 0, data, dataPosition, rowLength);
				// RGB rows get their first and third bytes swapped back to red-first order, the
				// inverse of the swap in ToImage.
				if (image.PixelFormat == PixelFormat.Bgr24)
				{
					for (int x = 0; x < rowLength; x += 3)
					{
						byte t = data[dataPosition + x];
						data[dataPosition + x] = data[dataPosition + x + 2];
						data[dataPosition + x + 2] = t;
					}
				}
				dataPosition += rowLength;
			}
			manipulator.UnlockPixels();
			image.ClosePixelManipulator(false);
		}

		#endregion

	}
}
