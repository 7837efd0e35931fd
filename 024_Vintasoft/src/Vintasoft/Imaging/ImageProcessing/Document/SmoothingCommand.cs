using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

using App;
using Vintasoft.Twain;

namespace Vintasoft.Imaging.ImageProcessing.Document
{

	/// <summary>
	/// Applies smoothing of digitized contours on image.
	/// </summary>
	[LicenseProvider(typeof(VintasoftLicenseProvider))]
	public class SmoothingCommand : ProcessingCommandWithRegion
	{

		#region Static fields

		// the supported pixel formats
		static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

		#endregion



		#region Fields

		int _minimalLength;

		int _bumpSize = 1;

		#endregion



		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SmoothingCommand"/> class.
		/// </summary>
		public SmoothingCommand()
		{
			LicenseManager.Validate(this.GetType());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SmoothingCommand"/> class.
		/// </summary>
		public SmoothingCommand(int bumpSize)
			: this()
		{
			BumpSize = bumpSize;
		}

		#endregion



		#region Properties

		/// <summary>
		/// Gets the name of the processing command.
		/// </summary>
		/// <value>Smoothing of digitized contours.</value>
		public override string Name
		{
			get
			{
				return StringTable.ReadText1400Len18();
			}
		}

		/// <summary>
		/// Gets a collection of supported pixel formats.
		/// </summary>
		public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
		{
			get
			{
				// Built lazily once and shared by every instance; two threads racing here at worst
				// build equal lists.
				if (_supportedPixelFormats == null)
				{
					List<PixelFormat> supportedPixelFormats = new List<PixelFormat>();
					supportedPixelFormats.Add(PixelFormat.Indexed1);
					supportedPixelFormats.Add(PixelFormat.BlackWhite);
					_supportedPixelFormats = supportedPixelFormats.AsReadOnly();
				}
				return _supportedPixelFormats;
			}
		}

		/// <summary>
		/// Maximum size, in pixels, of the bumps to be removed.
		/// Valid values are from 1 to 512.
		/// </summary>
		[Description("Maximum size, in pixels, of the bumps to be removed.\r\nValid values are from 1 to 512.")]
		[DefaultValue(1)]
		public int BumpSize
		{
			get
			{
				return _bumpSize;
			}
			set
			{
				// Values are clamped, not rejected: 0 becomes 1 and 1000 becomes 512.
				_bumpSize = Math.Max(1, Math.Min(512, value));
			}
		}

		internal int Passes
		{
			get
			{
				return _minimalLength;
			}
			set
			{
				_minimalLength = value;
			}
		}

		#endregion



		#region Methods

		/// <summary>
		/// Returns an output pixel format for specified input pixel format.
		/// </summary>
		/// <param name="inputPixelFormat">Input pixel format.</param>
		/// <returns>An output pixel format.</returns>
		/// <remarks>
		/// If command cannot proccess image with specified pixel format, the method returns <b>PixelFormat.Undefined</b>.
		/// </remarks>
		public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
		{
			if (IsPixelFormatSupported(inputPixelFormat))
				return inputPixelFormat;
			return PixelFormat.Undefined;
		}

		/// <summary>
		/// Makes a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override object Clone()
		{
			SmoothingCommand clone = new SmoothingCommand(BumpSize);
			clone.RegionOfInterest = this.RegionOfInterest;
			clone.IsNested = this.IsNested;
			clone.Results = this.Results;
			return clone;
		}

		/// <summary>
		/// Processes the image, in place.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <returns>
		/// true if image is processed successfully; otherwise, <see langword="false"/>.
		/// </returns>
		protected override bool ProcessImageInPlace(VintasoftImage image)
		{
			int w = image.Width;
			int h = image.Height;
			Rectangle roi = GetSafeRegionOfInterest(w, h);
			// The 3x3 neighbourhood needs a border row and column on each side, so a region
			// smaller than 3 in either direction is left untouched.
			if (roi.Width < 3 || roi.Height < 3)
				return false;

			PixelManipulator pm = image.OpenPixelManipulator();
			// The whole image is locked because rows are addressed by absolute image row and byte
			// index, not relative to the region.
			pm.LockPixels(
				new Rectangle(0, 0, w, h),
				BitmapLockMode.Read | BitmapLockMode.Write);

			bool isChanged;
			bool isCanceled;
			// Size 1 uses the fixed 3x3 pattern pass; larger sizes use the sliding window that
			// measures bump length.
			if (_bumpSize == 1)
				isCanceled = !processImage(pm, roi, out isChanged);
			else
				isCanceled = !processImage(pm, roi, _bumpSize, out isChanged);

			pm.UnlockPixels();
			// The image is only marked modified when some row was written back.
			image.ClosePixelManipulator(isChanged);

			return isChanged && !isCanceled;
		}

		#region PRIVATE

		/// <summary>
		/// Keeps three expanded rows (above, current, below) in a rolling buffer of 3 * width
		/// bytes, one byte per pixel.
		/// </summary>
		bool processImage(PixelManipulator pixelManipulator, Rectangle roi, out bool isChanged)
		{
			isChanged = false;

			int left = roi.X;
			int top = roi.Y;
			int width = roi.Width;
			int height = roi.Height;

			int threeRowsLength = 3 * width;
			byte[] threeRows = new byte[threeRowsLength];

			// Rows are read from the byte that holds the region's first pixel to the byte that
			// holds its last; for left 5 and width 10 that is bytes 0 to 1, so 2 bytes.
			int left_byte_index = left / 8;
			int right_byte_index = (left + width - 1) / 8;
			int byte_count = right_byte_index - left_byte_index + 1;

			byte[] rowData0 = new byte[byte_count];
			byte[] rowData1 = new byte[byte_count];

			// set values for the first two scanlines in 2d array
			pixelManipulator.ReadRowDataUnsafe(top, left_byte_index, rowData0, 0, byte_count);
			// The first image row goes to slot 1 and the second to slot 2; each loop pass shifts
			// them up and reads the next row into slot 2.
			expandRowData(rowData0, threeRows, 1, left, width);

			pixelManipulator.ReadRowDataUnsafe(top + 1, left_byte_index, rowData0, 0, byte_count);
			expandRowData(rowData0, threeRows, 2, left, width);

			ScaleModel cancelProgress = new ScaleModel(height - 2);
			for (int y = 1; y < height - 1; y++)
			{
				// The top and bottom rows are never changed, so progress counts only the height -
				// 2 inner rows.
				cancelProgress.Value = y - 1;
				if (cancelProgress.HasPixelChanged && cancelProgress.CommitPixel >= 0 && !RaiseProgress(cancelProgress.Value, true))
					return false;

				// move scan lines up by one
				Array.Copy(threeRows, width, threeRows, 0, width);
				// Slot 2 is copied to slot 1 before it is overwritten, so the row being edited
				// sees any change already made to the row above it.
				Array.Copy(threeRows, width * 2, threeRows, width, width);

				// set values for the third scanline in 2d array
				pixelManipulator.ReadRowDataUnsafe(top + y + 1, left_byte_index, rowData1, 0, byte_count);
				// rowData0 still holds the raw bits of the middle row at this point; the buffers
				// are swapped at the end of each pass to keep that so.
				expandRowData(rowData1, threeRows, 2, left, width);

				byte p1, p2, p3, p4, p5, p6, p7, p8, d;
				int index1, index2, index3;

				index2 = width + 1;
				// p1, p2 and p3 slide along the middle row as the west, centre and east pixels;
				// index2 points at the centre.
				p2 = threeRows[index2 - 1];
				p3 = threeRows[index2];

				bool isRowChanged = false;
				// start of point iteration loop for smoothing
				for (int x = 1; x < width - 1; x++)
				{
					p1 = p2;
					p2 = p3;
					p3 = threeRows[index2 + 1];

					// if the pixels on either side (E/W) are the same
					if (p1 == p3)
					{
						// if the current pixel differs from the side pixels
						if (p2 != p1)
						{
							index1 = index2 - width;
							index3 = index2 + width;

							// find the neighbourhood
							// p7 = 2d[y-1,x-1]
							// p4 = 2d[y-1,x]
							// p6 = 2d[y-1,x+1]
							// p5 = 2d[y+1,x-1]
							// p8 = 2d[y+1,x]
							// d = 2d[y+1,x+1]
							p7 = threeRows[index1 - 1];
							p4 = threeRows[index1];

							// if the neighbouring pixels above are the same
							if (p7 == p4)
							{
								p6 = threeRows[index1 + 1];
								if (p4 == p6)
								{
									// the neighbouring pixels below must differ from the pixels above
									p5 = threeRows[index3 - 1];
									if (p5 != p7)
									{
										p8 = threeRows[index3];
										if (p8 == p5)
										{
											d = threeRows[index3 + 1];
											if (p8 == d)
											{
												threeRows[index2] = p1;
												// p2 is updated too, so the next pixel compares
												// against the new value.
												p2 = p1;
												isRowChanged = true;
											}
										}
									}
								}
							}

						}
					}
					else // neighbours left/right are different, need to check if p2 is needed to be changed or not
					{
						// East and west differ: the centre takes the north colour when west,
						// north-west and south-west agree, east, north-east and south-east agree,
						// and north equals south.
						p7 = threeRows[index2 - width - 1];
						// the NW pixel must be the same as the W pixel
						if (p7 == p1)
						{
							p5 = threeRows[index2 + width - 1];
							if (p5 == p7)
							{
								p6 = threeRows[index2 - width + 1];
								if (p6 == p3)
								{
									d = threeRows[index2 + width + 1];
									if (d == p3) // check for AND NE/SE/E are the same at p3
									{
										p4 = threeRows[index2 - width];
										if (p2 != p4)
										{
											p8 = threeRows[index2 + width];
											if (p8 == p4)
											{
												threeRows[index2] = p4;
												p2 = p4;
												isRowChanged = true;
											}
										}
									}
								}
							}
						}
					}
					index2++;
				}
				// end of point iteration loop for smoothing

				// if the row was changed, then write it to the image
				if (isRowChanged)
				{
					// Only the changed pixels of the edited row are written; bits outside the
					// region in the edge bytes are kept from rowData0.
					contractRowData(rowData0, threeRows, 1, left, width);

					pixelManipulator.WriteRowDataUnsafe(top + y, left_byte_index, rowData0, 0, byte_count);

					isChanged = true;
				}

				// The just-read row becomes the raw data of the next middle row.
				byte[] temp = rowData1;

				rowData1 = rowData0;
				rowData0 = temp;
			}

			return true;
		}

		/// <summary>
		/// The window holds parameter + 2 rows (one above, the row being edited, and up to
		/// parameter rows below) so that vertical bumps up to parameter pixels can be measured.
		/// </summary>
		bool processImage(PixelManipulator pixelManipulator, Rectangle roi, int parameter, out bool isChanged)
		{
			isChanged = false;

			int left = roi.X;
			int top = roi.Y;
			int width = roi.Width;
			int height = roi.Height;

			int windowHeight = Math.Min(parameter + 2, height);
			int threeRowsLength = windowHeight * width;
			byte[] rows = new byte[threeRowsLength];

			int left_byte_index = left / 8;
			int right_byte_index = (left + width - 1) / 8;
			int byte_count = right_byte_index - left_byte_index + 1;
			byte[] rowData = new byte[byte_count];

			// set values for the first scanlines of the window in 2d array
			int wHeightMinus1 = windowHeight - 1;
			// Fills all window rows but the last; the loop reads the last one on each pass.
			for (int i = 0; i < wHeightMinus1; i++)
			{
				pixelManipulator.ReadRowDataUnsafe(top + i, left_byte_index, rowData, 0, byte_count);
				expandRowData(rowData, rows, i, left, width);
			}

			// changed checker
			bool[] isChanged_local = new bool[height - 1];

			ScaleModel cancelProgress = new ScaleModel(height - 2);
			for (int y = 1; y < height - 1; y++)
			{
				cancelProgress.Value = y - 1;
				if (cancelProgress.HasPixelChanged && cancelProgress.CommitPixel >= 0 && !RaiseProgress(cancelProgress.Value, true))
					return false;

				// On the first pass the rows are already in place; later passes shift the window
				// up by one row.
				if (y > 1)
				{
					// move scan lines up by one
					for (int i = 1; i < windowHeight; i++)
						Array.Copy(rows, i * width, rows, (i - 1) * width, width);
				}

				// set values for the last scanline in 2d array
				if (y + windowHeight - 2 < height)
				{
					pixelManipulator.ReadRowDataUnsafe(top + (y + windowHeight - 2), left_byte_index, rowData, 0, byte_count);
					expandRowData(rowData, rows, windowHeight - 1, left, width);
				}

				// start of point iteration loop for smoothing
				int x;
				for (x = 1; x < width - 1; x++)
				{
					// Slot 1 of the window is always the row being processed.
					int index = width + x;
					byte current = rows[index];

					// if the pixel to the left is not the same as the current pixel, then check vertical neighbourhoods
					if (rows[index - 1] != current)
					{
						// pattern0 is the north-west colour; a bump along the row needs the same
						// colour above it and a different colour below it.
						byte pattern0 = rows[index - width - 1];
						// check neighbourhoods
						if (rows[index + width - 1] != pattern0 &&
							rows[index - width] == pattern0 &&
							rows[index + width] != pattern0)
						{
							// find how long the bump is along the row
							int cntVertical = index + 1;
							// The run may be at most parameter pixels long and must stay inside
							// slot 1.
							int cntVerticalMax = Math.Min(index + parameter + 1, 2 * width);

							while (cntVertical < cntVerticalMax &&
									rows[cntVertical] == current &&
									rows[cntVertical - width] == pattern0 &&
									rows[cntVertical + width] != pattern0)
							{
								cntVertical++;
							}

							// if the bump is not longer than the maximum bump size
							if (cntVertical < cntVerticalMax)
							{
								// The run must end on a pixel of the other colour with the same
								// edges above and below, or it is not a closed bump.
								if (rows[cntVertical] != current && rows[cntVertical - width] == pattern0 && rows[cntVertical + width] != pattern0)
								{
									// replace the bump pixels
									byte pattern1 = rows[cntVertical];
									for (int i = index; i < cntVertical; i++)
										rows[i] = pattern1;

									// show up this window needs to be rewriten in bitmap
									isChanged_local[y] = true;
								}
							}
						}
					}

					// if the pixel above is not the same as the current pixel, then check horizontal neighbourhoods
					if (rows[index - width] != current)
					{
						byte pattern0 = rows[index - width - 1];
						// check neighbourhoods
						if (rows[index - width + 1] != pattern0 &&
							rows[index - 1] == pattern0 &&
							rows[index + 1] != pattern0)
						{
							// find how long the bump is going down
							int cnt_horizontal = index + width;
							// The vertical run may be at most parameter rows long and must stay
							// inside the window.
							int cnt_horizontal_max = Math.Min(index + (parameter + 1) * width, height * width);

							// Rows below the current one change too, so each changed row is
							// flagged for writing when it reaches slot 1.
							int cntY = y;

							while (cnt_horizontal < cnt_horizontal_max &&
									rows[cnt_horizontal] == current &&
									rows[cnt_horizontal - 1] == pattern0 &&
									rows[cnt_horizontal + 1] != pattern0)
							{
								cnt_horizontal += width;
							}

							// if the bump is not longer than the maximum bump size
							if (cnt_horizontal < cnt_horizontal_max)
							{
								if (rows[cnt_horizontal] != current &&
									rows[cnt_horizontal - 1] == pattern0 &&
									rows[cnt_horizontal + 1] != pattern0)
								{
									// replace the bump pixels
									byte pattern1 = rows[cnt_horizontal];
									for (int i = index; i < cnt_horizontal; i += width)
									{
										rows[i] = pattern1;
										// show up this window needs to be rewriten in bitmap
										isChanged_local[cntY] = true;
										cntY++;
									}
								}
							}
						}
					}
				}

				// if a change occured, then let's rewrite this row
				if (isChanged_local[y])
				{
					// The row is read again so bits outside the region in the edge bytes are kept.
					pixelManipulator.ReadRowDataUnsafe(top + y, left_byte_index, rowData, 0, byte_count);
					contractRowData(rowData, rows, 1, left, width);
					pixelManipulator.WriteRowDataUnsafe(top + y, left_byte_index, rowData, 0, byte_count);
					isChanged = true;
				}
			}

			return true;
		}

		/// <summary>
		/// Expand row data from one-bit image to eight-bit array.
		/// </summary>
		/// <param name="bits">The source one-bit line.</param>
		/// <param name="bytes">The destination eight-bit array.</param>
		/// <param name="offset">The start offset in the destination array.</param>
		/// <param name="x">The X origin of the line.</param>
		/// <param name="width">The line width.</param>
		void expandRowData(byte[] bits, byte[] bytes, int offset, int x, int width)
		{
			// Bits are most significant first, so pixel x within its byte uses mask 1 << (7 - x %
			// 8); for x = 10 that is 32.
			int indexBits = 0;
			byte m_bits = bits[0];
			int m_hit = 1 << (7 - x % 8);
			int indexBytes = offset * width;

			for (int j = 0; j < width; j++)
			{
				// if there is a hit, build black and white data table
				if ((m_bits & m_hit) > 0)
					bytes[indexBytes] = 255;
				else
					bytes[indexBytes] = 0;

				// if a byte is done, move position to next byte and bit
				if (m_hit == 1)
				{
					m_hit = 128;
					indexBits++;
					// The guard stops a read past the end when the last pixel ends exactly on a
					// byte boundary.
					if (indexBits < bits.Length)
						m_bits = bits[indexBits];
				}
				else // move to next bit
					m_hit >>= 1;

				indexBytes++;

			}
		}

		/// <summary>
		/// Contract row data from eight-bit array to one-bit image.
		/// </summary>
		/// <param name="bits">The destination one-bit line.</param>
		/// <param name="bytes">The source eight-bit array.</param>
		/// <param name="offset">The start offset in the source array.</param>
		/// <param name="x">The X origin of the line.</param>
		/// <param name="width">The line width.</param>
		void contractRowData(byte[] bits, byte[] bytes, int offset, int x, int width)
		{
			int indexBits = 0;
			// The first byte is loaded first so bits left of the region in that byte are kept.
			byte m_bits = bits[0];

			byte m_hit = (byte)(1 << (7 - x % 8));
			int indexBytes = offset * width;

			for (int j = 0; j < width; j++)
			{
				if (bytes[indexBytes] == 255)
					m_bits |= m_hit;
				else
					m_bits &= (byte)(255 - m_hit);

				if (m_hit == 1)
				{
					m_hit = 128;
					bits[indexBits] = m_bits;
					indexBits++;
					if (indexBits < bits.Length)
						m_bits = bits[indexBits];
				}
				else
					m_hit >>= 1;

				indexBytes++;
			}
			// A partly filled last byte is flushed here; a full one was already stored in the
			// loop.
			if (m_hit < 128)
				bits[indexBits] = m_bits;
		}

		#endregion

		#endregion

	}

}
