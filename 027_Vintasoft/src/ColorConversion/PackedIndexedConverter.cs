/*
 * Converts packed, subsampled luma and chroma (YCbCr) data into 24-bit blue, green, red pixels.
 * Each source block holds horizontal times vertical luma bytes in row order, followed by two
 * chroma bytes shared by the whole block. Each block becomes a tile that is vertical rows tall and
 * horizontal pixels wide, and tiles are laid side by side along the destination row.
 */
using System;
using Vintasoft.Imaging;

namespace ColorConversion
{
	internal partial class PackedIndexedConverter : PixelConverter
	{
		/// <summary>
		/// Only sampling factors of 1, 2 or 4 in each direction are accepted, and exactly two
		/// chroma bytes per block; anything else throws. The lookup tables are built from
		/// coefficients and referenceValues before these checks.
		/// </summary>
		internal PackedIndexedConverter(PixelManipulator pixelManipulator, float[] coefficients, int[] subsampling, int chromaCount, float[] referenceValues) : base(pixelManipulator)
		{
			this.BuildTables(coefficients, referenceValues);
			this.horizontalSampling = subsampling[0];
			if (this.horizontalSampling != 1 && this.horizontalSampling != 2 && this.horizontalSampling != 4)
			{
				throw new NotSupportedException(string.Format(StringTable.lxb(), this.horizontalSampling));
			}
			this.verticalSampling = subsampling[1];
			if (this.verticalSampling != 1 && this.verticalSampling != 2 && this.verticalSampling != 4)
			{
				throw new NotSupportedException(string.Format(StringTable.lxc(), this.verticalSampling));
			}
			this.chromaCount = chromaCount;
			if (this.chromaCount != 2)
			{
				throw new NotImplementedException(string.Format(StringTable.lxd(), this.chromaCount));
			}
		}

		internal override void ConvertRow(int stride, byte[] source, int sourceOffset, int sourceLength, byte[] destination, int destinationOffset, int destinationLength)
		{
			// Rows are converted for every vertical factor accepted by the constructor.
			if (this.verticalSampling > 0)
			{
				// A block is h*v+2 bytes. With h = 2 and v = 2, a 60-byte source gives 10 blocks,
				// forming a strip 20 pixels wide and 2 rows tall. Any trailing partial block is
				// ignored.
				int blockCount = sourceLength / (this.horizontalSampling * this.verticalSampling + 2);
				VintasoftBitmap.GetStride(this.pixelManipulator.GetLockOffset(), stride);
				int sourceIndex = sourceOffset;
				int destinationIndex = destinationOffset;
				for (int i = 0; i < blockCount; i++)
				{
					for (int j = 0; j < this.verticalSampling; j++)
					{
						for (int k = 0; k < this.horizontalSampling; k++)
						{
							// The luma index walks the block's luma bytes in row order. The two
							// chroma bytes are read again for every pixel of the block.
							byte luma = source[sourceIndex + j * this.horizontalSampling + k];
							byte chroma1 = source[sourceIndex + this.horizontalSampling * this.verticalSampling];
							byte chroma2 = source[sourceIndex + this.horizontalSampling * this.verticalSampling + 1];
							byte red;
							byte green;
							byte blue;
							this.YCbCrToRgb(luma, chroma1, chroma2, out red, out green, out blue);
							// Tile rows are stride bytes apart, so the destination must hold v
							// rows of stride bytes from destinationOffset.
							destination[destinationIndex + j * stride + k * 3] = blue;
							destination[destinationIndex + j * stride + k * 3 + 1] = green;
							destination[destinationIndex + j * stride + k * 3 + 2] = red;
						}
					}
					destinationIndex += this.horizontalSampling * 3;
					// The source step is the block size, h*v+2.
					sourceIndex += this.horizontalSampling * this.verticalSampling + 1 + 1;
				}
			}
		}

		private int horizontalSampling;

		private int verticalSampling;

		private int chromaCount;

		/// <summary>
		/// This table and the four below are indexed by a byte value. Field initializers allocate
		/// them before the constructor body calls BuildTables.
		/// </summary>
		private int[] lumaTable = new int[256];

		private int[] crToRedTable = new int[256];

		private int[] cbToBlueTable = new int[256];

		private int[] crToGreenTable = new int[256];

		private int[] cbToGreenTable = new int[256];
	}
}
