/*
 * Answers region-reading queries for a TIFF image: each query first loads decoders, and with
 * exactly one decoder it delegates to that decoder's image 0; otherwise the grid comes from the
 * base class and scales come from the strip row height.
 */
using System;
using System.Drawing;
using System.IO;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Decoders;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal sealed partial class TiffRegionReader : TiffImageBase
	{
		internal TiffRegionReader(TiffTagCollection tags, ImageFileSource source) 
            : base(tags, source)
		{
		}

		internal TiffRegionReader(VintasoftImage image, TiffEncoderSettings settings, IProgressController progressController) 
            : base(image, settings, progressController)
		{
		}

        /// <summary>
        /// The index argument is not consulted; readability depends only on there being a single
        /// decoder that can read regions of its image 0.
        /// </summary>
        internal override bool IsRegionReadable(int index)
		{
			this.EnsureDecodersLoaded();
			return this.GetDecoders().Length == 1 && this.GetDecoders()[0].CanReadImageRegion(0);
		}

        internal override Rectangle[] GetRegionGrid()
		{
			this.EnsureDecodersLoaded();
			if (this.GetDecoders().Length == 1)
			{
				if (this.IsRegionReadable(0))
				{
					return this.GetDecoders()[0].GetImageRectGrid(0);
				}
				// A single decoder without region support yields no grid.
				return null;
			}
			else
			{
				return base.GetRegionGrid();
			}
		}

        internal override int[] GetRegionScales()
		{
			this.EnsureDecodersLoaded();
			if (this.GetDecoders().Length == 1)
			{
				return this.GetDecoders()[0].GetImageRectScales(0);
			}
			int rowHeight;
			if (this.GetPages() != null)
			{
				rowHeight = Math.Min(((StripData)this.GetPages()[0]).GetTileHeight(), this.GetPages()[0].GetHeight());
			}
			else
			{
				rowHeight = this.GetPages()[0].GetHeight();
			}
			int log2Height = GeometryHelper.FloorLog2(rowHeight);
			// Scales are powers of two capped at 256; for example, a FloorLog2 result of 3 gives
			// [1, 2, 4, 8].
			int maxExponent = Math.Min(log2Height, 8);
			int[] array = new int[maxExponent + 1];
			for (int i = 0; i <= maxExponent; i++)
			{
				array[i] = 1 << i;
			}
			return array;
		}

        internal override void ReleaseResources(bool closeStreamSource)
		{
			// Decoders are released before the base cleanup, and the stream-closing flag is passed
			// through unchanged.
			this.ReleaseDecoders();
			base.ReleaseResources(closeStreamSource);
		}

		private MemoryStream dataStream;

		private StripData[] strips = null;

		private IRasterGridDecoder gridDecoder = null;

		private object syncRoot = new object();
	}
}
