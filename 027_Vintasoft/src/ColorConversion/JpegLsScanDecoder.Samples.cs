using System;

namespace ColorConversion
{
	/// <summary>
	/// The sample coding steps of a JPEG-LS scan (ITU-T T.87, Annex A) that the scan decoders share.
	/// </summary>
	internal abstract partial class JpegLsScanDecoder
	{
		internal JpegLsScanHeader ScanHeader()
		{
			return this.scanHeader;
		}

		internal byte NearLossless()
		{
			return this.near;
		}

		/// <summary>
		/// Starts reading the coded data of the scan, from its first byte to the marker that ends it.
		/// </summary>
		internal void OpenScanData()
		{
			long offset = this.scanHeader.DataOffset();
			this.bitReader = new BitReader(this.source, offset, (int)(this.scanHeader.DataEndOffset() - offset), true);
		}

		/// <summary>
		/// Gives the number of bits that hold the values 0..value-1 (at least ceil(log2(value))).
		/// </summary>
		internal int BitCount(int value)
		{
			int count = 0;
			while (1 << count < value)
			{
				count++;
			}
			return count;
		}

		/// <summary>
		/// Gives value for sign 0 and -value for sign -1.
		/// </summary>
		internal int ApplySign(int value, int sign)
		{
			return (value ^ sign) - sign;
		}

		/// <summary>
		/// Gives the context of the quantized gradients Rd-Rb, Rb-Rc, Rc-Ra as 81*Q1 + 9*Q2 + Q3, whose sign is that of the first
		/// non-zero region (T.87, A.3); 0 selects run mode.
		/// </summary>
		internal int ComputeContext(int ra, int rb, int rc, int rd)
		{
			int q1 = this.quantizationTable[this.sampleRange + rd - rb];
			int q2 = this.quantizationTable[this.sampleRange + rb - rc];
			int q3 = this.quantizationTable[this.sampleRange + rc - ra];
			return (q1 * 9 + q2) * 9 + q3;
		}

		/// <summary>
		/// The median edge detecting predictor (T.87, A.4.1).
		/// </summary>
		internal int PredictSample(int ra, int rb, int rc)
		{
			if (rc >= Math.Max(ra, rb))
				return Math.Min(ra, rb);
			if (rc <= Math.Min(ra, rb))
				return Math.Max(ra, rb);
			return ra + rb - rc;
		}

		/// <summary>
		/// Gives the sample of the prediction and the (quantized) error, reduced modulo the range and clamped to 0..MAXVAL (T.87, A.4.5).
		/// </summary>
		internal int ReconstructSample(int prediction, int error)
		{
			int step = 2 * this.near + 1;
			int value = prediction + error * step;
			if (value < -this.near)
				value += this.range * step;
			else if (value > this.maximumValue + this.near)
				value -= this.range * step;
			if (value < 0)
				return 0;
			return value > this.maximumValue ? this.maximumValue : value;
		}

		/// <summary>
		/// Decodes the length of a run that begins at column of a line of lineLength samples (T.87, A.7.1.2); a run to the end
		/// of the line gives lineLength - column.
		/// </summary>
		internal int DecodeRunLength(int column, int lineLength, ref int runIndex)
		{
			int length = 0;
			while (this.bitReader.ReadBit() == 1)
			{
				int count = 1 << this.runLengthOrders[runIndex];
				if (column + length + count > lineLength)
					return lineLength - column;
				length += count;
				if (runIndex < 31)
					runIndex++;
				if (column + length == lineLength)
					return length;
			}
			return length + this.bitReader.ReadBits(this.runLengthOrders[runIndex]);
		}

		/// <summary>
		/// Decodes the error value of a run interruption sample with its context (T.87, A.7.2).
		/// </summary>
		internal int DecodeRunInterruption(ContextModel model, int runIndex)
		{
			int k = model.ComputeK();
			int mappedError = this.DecodeRemainder(k, this.maximumCodeLength - this.runLengthOrders[runIndex] - 1, this.quantizedBitsPerPixel);
			return model.DecodeError(mappedError, k);
		}
	}
}
