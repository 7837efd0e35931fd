/*
 * Handles one segment of a JPEG scan, both for decoding from a file source and for encoding from
 * components. A segment covers a fixed row range derived from its index and the scan's interval.
 * SeekNextMarker measures the segment's entropy-coded data, and the decode methods read that span
 * into coefficient blocks or directly into pixels. PrepareEncoder either encodes the segment into
 * a buffer or gathers Huffman statistics, which WriteBlocksToStream later turns into bytes.
 * Outcomes are reported through decodeFailed and encodeFailed.
 */
using System;
using System.IO;
using System.Threading;
using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.ColorManagement;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
	internal class ScanDecoder
	{
		/// <summary>
		/// This overload supplies the components that PrepareEncoder encodes.
		/// </summary>
		internal ScanDecoder(int segmentIndex, ScanDescriptor scan, ComponentList components) : this(segmentIndex, scan)
		{
			this.components = components;
		}

		/// <summary>
		/// This overload supplies the file source that SeekNextMarker and the decode methods read.
		/// </summary>
		internal ScanDecoder(ImageFileSource source, ScanDescriptor scan, int segmentIndex) : this(segmentIndex, scan)
		{
			this.source = source;
		}

		private ScanDecoder(int segmentIndex, ScanDescriptor scan)
		{
			this.segmentIndex = segmentIndex;
			this.scan = scan;
			this.coefficients = scan.brh();
			this.interval = this.scan.GetScanIndex();
			// Segment 3 with interval 8 spans rows 24 to 31. Interval 0 means one segment running
			// from 0 to GetBlocksPerMcu() - 1 of brh().
			this.firstRow = this.segmentIndex * this.interval;
			this.lastRow = ((this.interval == 0) ? (this.scan.brh().GetBlocksPerMcu() - 1) : (this.firstRow + this.interval - 1));
		}

		internal MemoryStream GetBuffer()
		{
			return this.buffer;
		}

		internal bool GetDecodeFailed()
		{
			return this.decodeFailed;
		}

		internal bool GetEncodeFailed()
		{
			return this.encodeFailed;
		}

		internal int GetDataLength()
		{
			return this.dataLength;
		}

		internal long GetPosition()
		{
			return this.position;
		}

		internal void SetPosition(long value)
		{
			this.position = value;
		}

		internal int GetRowOffset()
		{
			return this.rowOffset;
		}

		internal void SetRowOffset(int value)
		{
			this.rowOffset = value;
		}

		internal void DecodeRows(short[][] blocks, int componentIndex)
		{
			this.DecodeRegion(blocks, componentIndex, this.firstRow, this.lastRow);
		}

		internal void DecodeRegion(short[][] blocks, int componentIndex, int firstRow, int lastRow)
		{
			ProgressiveAcRefiner refiner = new ProgressiveAcRefiner();
			// Only the segment's own range is supported; any other range throws instead of
			// decoding part of it.
			if (firstRow != this.firstRow || lastRow != this.lastRow)
			{
				throw new NotImplementedException();
			}
			this.decodeFailed = !refiner.bqx(this.scan, blocks, this.source, this.position, this.dataLength, this.scan.brh(), componentIndex, this.coefficients, firstRow, lastRow, 0);
		}

		internal bool DecodeToPixels(PixelManipulator pixelManipulator, DecodeOptions options, int x, int y, int startRow, ColorTransform colorTransform, ResamplingContext resampling, JpegSubsamplingInterpolationMode interpolationMode)
		{
			return this.DecodeRowsToPixels(pixelManipulator, options, x, y, this.firstRow, this.lastRow, startRow, colorTransform, resampling, interpolationMode);
		}

		internal bool DecodeRowsToPixels(PixelManipulator pixelManipulator, DecodeOptions options, int x, int y, int firstRow, int lastRow, int startRow, ColorTransform colorTransform, ResamplingContext resampling, JpegSubsamplingInterpolationMode interpolationMode)
		{
			HuffmanBlockDecoder decoder = new HuffmanBlockDecoder(this.scan.brh().Count, options, this.scan.brh().buz().__n82f42b3dec9296a1ac1c44f7());
			try
			{
				// To start mid-segment, the data from the segment's first row must still be
				// decoded up to firstRow, because entropy-coded data can only be read in order.
				if (firstRow != this.firstRow && !decoder.fao(this.source, this.position, this.dataLength, this.scan.brh(), this.coefficients, this.firstRow, firstRow))
				{
					return false;
				}
				if (!decoder.fao(pixelManipulator, this.source, this.position, this.dataLength, this.scan.brh(), this.scan.bri(), x, y, this.coefficients, firstRow, lastRow, startRow, colorTransform, resampling, interpolationMode))
				{
					return false;
				}
			}
			catch (IndexOutOfRangeException)
			{
				// An index error while decoding marks the segment failed but still returns true,
				// so callers must check GetDecodeFailed.
				this.decodeFailed = true;
			}
			return true;
		}

		internal void PrepareEncoder(ColorConversionContext context, HuffmanTableSet tables)
		{
			PixelManipulator pixelManipulator = context.GetJpegColorSpace();
			global::System.Drawing.Color[] colors = context.fba();
			// When fbb() is true, a HuffmanStatisticsEncoder is used and buffer stays unset.
			// Otherwise data is encoded at once into a new MemoryStream with the given tables.
			if (context.fbb())
			{
				this.encoder = new HuffmanStatisticsEncoder();
			}
			else
			{
				this.buffer = new MemoryStream();
				this.encoder = new HuffmanEncoder(this.buffer, tables);
			}
			JpegMcuDecoderBase processor = new ColorScanProcessor(this.buffer, context.fba(), context.GetJpegColorSpace(), context.fbc(), context.fba(), this.encoder, context.ProgressChanged, context.fba());
			this.encodeFailed = !processor.EncodeMcus(pixelManipulator, this.components, this.segmentIndex, this.interval, colors);
		}

		internal void WriteBlocks(int[][] dcBlocks, int[][] acBlocks)
		{
			(this.encoder as HuffmanStatisticsEncoder).AddSymbolCounts(dcBlocks, acBlocks);
		}

		internal void WriteBlocksToStream(int[][] dcCodes, int[][] dcLengths, int[][] acCodes, int[][] acLengths)
		{
			// Replaces any earlier buffer, so CopyBufferTo then copies only these symbols.
			this.buffer = new MemoryStream();
			(this.encoder as HuffmanStatisticsEncoder).WriteEncodedSymbols(this.buffer, dcCodes, dcLengths, acCodes, acLengths);
		}

		internal void CopyBufferTo(ImageFileSource destination)
		{
			// buffer must already have been set, either by PrepareEncoder or by
			// WriteBlocksToStream.
			byte[] bytes = this.GetBufferBytes();
			destination.WriteBytes(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Measures the entropy-coded data from the current source position up to the next marker:
		/// an 0xFF followed by a byte other than 0x00 or 0xFF. The start goes in position, the byte
		/// count in dataLength, and the source is left at the marker. For the bytes 12 34 FF 00 56
		/// FF D9 the length is 5.
		/// </summary>
		internal void SeekNextMarker()
		{
			int length = 0;
			byte[] chunk = new byte[4096];
			bool pendingMarkerByte = false;
			bool markerFound = false;
			Stream stream = this.source.Stream;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(stream, ref lockTaken);
				this.position = this.source.Position;
				long chunkStart = this.position;
				long sourceLength = this.source.Length;
				while (chunkStart < sourceLength)
				{
					this.source.Position = chunkStart;
					int bytesRead = this.source.ReadBytes(chunk);
					int dataBytes = bytesRead;
					// An 0xFF that ended the previous chunk is checked against this chunk's first
					// byte. If that forms a marker, the marker starts one byte back, so the 0xFF
					// already counted is taken off the length.
					if (pendingMarkerByte)
					{
						if (chunk[0] != 0 && chunk[0] != 255)
						{
							this.source.Position = chunkStart - 1L;
							length--;
							break;
						}
						pendingMarkerByte = false;
					}
					int i = 0;
					// The scan stops one byte early because each test needs i + 1; a trailing 0xFF
					// is handled through pendingMarkerByte.
					while (i < bytesRead - 1)
					{
						if (chunk[i] == 255 && chunk[i + 1] != 0 && chunk[i + 1] != 255)
						{
							markerFound = true;
							dataBytes = i;
							break;
						}
						i++;
					}
					length += dataBytes;
					if (!markerFound && chunk[bytesRead - 1] == 255)
					{
						pendingMarkerByte = true;
					}
					if (markerFound)
					{
						this.source.Position = chunkStart + (long)dataBytes;
						break;
					}
					// Without a marker the whole chunk counts as data, and the next read starts
					// right after it.
					chunkStart += (long)dataBytes;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(stream);
				}
			}
			this.dataLength = length;
		}

		internal void SetDataLength(int value)
		{
			this.dataLength = value;
		}

		private byte[] GetBufferBytes()
		{
			// Rewinds first, so the copy starts at the beginning whatever position the encoder
			// left the stream at.
			this.buffer.Position = 0L;
			byte[] bytes = new byte[this.buffer.Length];
			this.buffer.Read(bytes, 0, bytes.Length);
			return bytes;
		}

		private const int BufferSize = 4096;

		private ImageFileSource source;

		private long position;

		private ComponentList components;

		private readonly ScanDescriptor scan;

		private readonly int segmentIndex;

		private readonly int interval;

		private readonly int firstRow;

		private readonly int lastRow;

		private readonly CoefficientStore coefficients;

		private IEntropyEncoder encoder;

		private MemoryStream buffer;

		private bool decodeFailed;

		private bool encodeFailed;

		private int dataLength;

		private int rowOffset;
	}
}
