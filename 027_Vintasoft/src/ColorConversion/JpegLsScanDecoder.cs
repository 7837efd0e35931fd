/*
 * Base class for JPEG-LS scan decoders. Initialize derives the coding range, the code-length
 * limits, 365 adaptive contexts, the gradient quantization table and the Golomb lookup tables from
 * the scan's preset parameters. Subclasses implement DecodeRows on top of DecodeSample, which
 * corrects a prediction by its context's bias, decodes a Golomb-coded error, updates the context
 * and rebuilds the sample. Initialize must run before any decoding, because until then the
 * contexts and tables are null.
 */
using System;
using System.Windows.Forms;

using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.Encoders;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;
using Vintasoft.Imaging.Codecs.ImageFiles.JpegLs;
using Vintasoft.Imaging.Utils;

namespace ColorConversion
{
	internal abstract partial class JpegLsScanDecoder
	{
		private Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source;

		private BitReader bitReader;

		private int width;

		private int height;

		private JpegLsScanHeader scanHeader;

		private int range;

		private int quantizedBitsPerPixel;

		private int bitsPerPixel;

		private int maximumCodeLength;

		private ushort resetValue;

		private GolombTableSet golombTables;

		private RiceCoder[] contexts;

		private int sampleRange;

		private sbyte[] quantizationTable;

		private byte near;

		private ushort maximumValue;

		private byte[] runLengthOrders = new byte[]
		{
			0, 
			0, 
			0, 
			0, 
			1, 
			1, 
			1, 
			1, 
			2, 
			2, 
			2, 
			2, 
			3, 
			3, 
			3, 
			3, 
			4, 
			4, 
			5, 
			5, 
			6, 
			6, 
			7, 
			7, 
			8, 
			9, 
			10, 
			11, 
			12, 
			13, 
			14, 
			15
		};

		internal byte[] RunLengthOrders()
		{
			return this.runLengthOrders;
		}

		internal int Limit()
		{
			return this.range;
		}

		internal ushort ResetValue()
		{
			return this.resetValue;
		}

		internal JpegLsScanDecoder(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, int width, int height, JpegLsScanHeader scanHeader)
		{
			this.source = source;
			this.width = width;
			this.height = height;
			this.scanHeader = scanHeader;
		}

		/// <summary>
		/// Reads a unary prefix. A prefix at or beyond limit - (quantizedBitsPerPixel + 1) is an
		/// escape, and the value then follows directly in quantizedBitsPerPixel bits, plus one.
		/// Otherwise the prefix supplies the high bits and k raw bits supply the low ones.
		/// </summary>
		internal int DecodeRemainder(int k, int limit, int quantizedBitsPerPixel)
		{
			int prefix = this.bitReader.ReadUnary();
			if (prefix >= limit - (quantizedBitsPerPixel + 1))
			{
				return this.bitReader.ReadBits(quantizedBitsPerPixel) + 1;
			}
			if (k == 0)
			{
				return prefix;
			}
			return (prefix << k) + this.bitReader.ReadBits(k);
		}

		internal ushort DecodeSample(int contextIndex, int prediction)
		{
			// Negative context indexes get sign -1, which ApplySign applies to the context index,
			// the bias and the decoded error alike.
			int sign = ((contextIndex >= 0) ? 0 : -1);
			RiceCoder context = this.contexts[this.ApplySign(contextIndex, sign)];
			int k = context.ComputeK();
			int correctedPrediction = prediction + this.ApplySign(context.Bias(), sign);
			// The mask test catches out-of-range predictions: negative ones become 0 and the rest
			// become maximumValue, so with maximumValue 255, 260 becomes 255 and -3 becomes 0.
			if ((correctedPrediction & this.maximumValue) != correctedPrediction)
			{
				correctedPrediction = ~(correctedPrediction >> 31) & maximumValue;
			}
			// This only peeks; bits are consumed below, either by the entry's length or inside
			// DecodeRemainder.
			int nextBits = this.bitReader.PeekBits(8);
			CodeEntry entry = this.golombTables.Lookup(k, nextBits);
			int errorValue = 0;
			if (entry.Length() == 0)
			{
				int mappedError = this.DecodeRemainder(k, this.maximumCodeLength, this.quantizedBitsPerPixel);
				// Unfolds the code: an even m gives m/2 and an odd m gives -(m+1)/2, so 4 becomes
				// 2 and 5 becomes -3.
				errorValue = (mappedError << 31 >> 31 ^ mappedError >> 1);
			}
			else
			{
				this.bitReader.SkipBits(entry.Length());
				errorValue = entry.Value();
			}
			// The ErrorCorrection term is applied only when near is zero.
			if (this.near == 0)
			{
				errorValue ^= context.ErrorCorrection(k);
			}
			context.Update(errorValue, this.near, this.resetValue);
			errorValue = this.ApplySign(errorValue, sign);
			return (ushort)this.ReconstructSample(correctedPrediction, errorValue);
		}

		internal virtual void Initialize()
		{
			this.near = this.ScanHeader().Near();
			PresetParametersBlock presetParameters = this.ScanHeader().PresetParameters();
			this.maximumValue = presetParameters.MaximumValue();
			this.resetValue = presetParameters.ResetValue();
			// maximumValue must fit within the frame precision, so it must be below 256 for 8-bit
			// samples.
			if (maximumValue >= 1 << this.scanHeader.FrameHeader().Precision())
			{
				throw new JpegLsFileException(SingleValue.InvalidPresetParameters);
			}
			if (this.ScanHeader().IsLossless())
			{
				this.range = this.maximumValue + 1;
			}
			else
			{
				// Near-lossless range counts quantized error steps: maximumValue 255 with near 2
				// gives (255+4)/5+1 = 52.
				this.range = (this.maximumValue + 2 * near) / (2 * near + 1) + 1;
			}
			this.quantizedBitsPerPixel = this.BitCount(this.range);
			this.bitsPerPixel = Math.Max(2, this.BitCount(this.maximumValue + 1));
			// Escape limit used by DecodeRemainder; for bitsPerPixel 8 it is 32.
			this.maximumCodeLength = 2 * (this.bitsPerPixel + Math.Max(8, this.bitsPerPixel));
			int contextCount = 365;
			this.contexts = new RiceCoder[contextCount];
			for (int i = 0; i < contextCount; i++)
			{
				this.contexts[i] = new RiceCoder(this.range);
			}
			this.sampleRange = 1 << this.scanHeader.FrameHeader().Precision();
			// Covers gradients from -sampleRange to sampleRange-1, each stored at index gradient +
			// sampleRange.
			this.quantizationTable = new sbyte[this.sampleRange * 2];
			int j = -this.sampleRange;
			while (j < this.sampleRange)
			{
				this.quantizationTable[this.sampleRange + j] = presetParameters.QuantizeGradient(j, near);
				j++;
			}
			this.golombTables = new GolombTableSet(this.scanHeader.FrameHeader().Precision());
		}

		internal abstract ushort[] DecodeRows(int width, int height, int componentCount, IProgressController progressController, object progressState);
	}
}
