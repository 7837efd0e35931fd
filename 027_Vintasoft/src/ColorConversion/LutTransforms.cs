/*
 * Maps color channels through interpolated lookup tables or simple per-channel arithmetic. Table
 * transforms pass double input through ColorConstants.Clamp (byte input is divided by 255
 * instead), then either scale it to a grid position themselves, as the single-input and Scaled
 * classes do, or pass the clamped value with gridPointCount to LutInterpolator.Evaluate. Each
 * picks the Evaluate overload that matches its input and output channel counts. Vector methods
 * walk interleaved buffers, stepping source and destination by their channel counts, and byte
 * output is each result times 255 passed to RoundToByte. LutInterpolator.Interpolate routes arrays
 * to the same overloads, and ScaleTransform and InverseGammaTransform scale RGB triples or raise
 * them to the power 2.2.
 */
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	/// <summary>
	/// Turns one source channel into three destination channels through a jagged table, computing
	/// the grid position here so Evaluate receives only the position and the table.
	/// </summary>
	internal class SingleInputLutTransform : ColorTransform
	{
		/// <summary>
		/// The table is kept as the same array reference, not copied. With a gridPointCount of 1
		/// the factor gridPointCount - 1 is 0, so every input lands on position 0.
		/// </summary>
		internal SingleInputLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] lut, int gridPointCount)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(1)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
		{
		    this.lut = lut;
		    this.gridPointCount = gridPointCount;
		}

		private double[][] lut;

		private int gridPointCount;

		/// <summary>
		/// The methods here only read the two fields, which are assigned once in the constructor,
		/// and write into the caller's buffers.
		/// </summary>
		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			// The input is passed through Clamp and then scaled to a position on the table grid. For
			// example, with 17 grid points an input of 0.5 becomes position 8.
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]) * (this.gridPointCount - 1), this.lut, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// The end index adds sourceColorCount without multiplying because each source color is
			// a single value; sourceIndex 10 with a count of 4 reads positions 10 to 13 and writes
			// 12 values starting at destIndex.
			int num = sourceIndex + sourceColorCount;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * (this.gridPointCount - 1), this.lut, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex++;
				destIndex += 3;
			}
		}

		public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount;
			while (sourceIndex < num)
			{
				// Byte input skips Clamp, because dividing by 255 already keeps it within 0..1.
				LutInterpolator.Evaluate(sourceColorChannels[sourceIndex] / 255.0 * (this.gridPointCount - 1), this.lut, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex++;
				destIndex += 3;
			}
		}

		/// <summary>
		/// Rounding happens only after interpolation, so the bytes come from full-precision
		/// results; an interpolated 0.5 becomes 127.5 before RoundToByte.
		/// </summary>
		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * (this.gridPointCount - 1), this.lut, out double value0, out double value1, out double value2);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				sourceIndex++;
				destIndex += 3;
			}
		}
	}

	internal static partial class LutInterpolator
	{
		/// <summary>
		/// Dispatches on the lengths of input and output to the fixed-arity Evaluate overloads, and
		/// uses the general array overload for every other pair of lengths.
		/// </summary>
		internal static void Interpolate(double[] input, double[][] lut, int[] gridSizes, double[] output)
		{
			int inputCount = input.Length;
			switch (inputCount)
			{
			// With one input gridSizes is not used, and input[0] goes to the same overload that
			// SingleInputLutTransform calls with a value already multiplied by gridPointCount - 1.
			case 1:
			{
				int outputCount = output.Length;
				switch (outputCount)
				{
				case 3:
					LutInterpolator.Evaluate(input[0], lut, out output[0], out output[1], out output[2]);
					return;
				case 4:
					LutInterpolator.Evaluate(input[0], lut, out output[0], out output[1], out output[2], out output[3]);
					return;
				}
				break;
			}
			// Three inputs reach the overloads that ScaledRgbLutTransform and
			// ScaledCmykLutTransform call with positions already multiplied by gridSizes[i] - 1,
			// and gridSizes is passed through.
			case 3:
				switch (output.Length)
				{
				case 3:
					LutInterpolator.Evaluate(input[0], input[1], input[2], lut, gridSizes, out output[0], out output[1], out output[2]);
					return;
				case 4:
					LutInterpolator.Evaluate(input[0], input[1], input[2], lut, gridSizes, out output[0], out output[1], out output[2], out output[3]);
					return;
				}
				break;
			// Four inputs have a dedicated path only for three outputs; four inputs with four
			// outputs leave the switch.
			case 4:
				if (output.Length == 3)
				{
					LutInterpolator.Evaluate(input[0], input[1], input[2], input[3], lut, gridSizes, out output[0], out output[1], out output[2]);
					return;
				}
				break;
			}
			// Reached by any length pair not handled above, such as two inputs, one input with one
			// output, or four inputs with four outputs.
			LutInterpolator.Evaluate(input, lut, gridSizes, output);
		}
	}

	/// <summary>
	/// Multiplies the three channels by fixed factors; the same colorSpace value is used as both
	/// source and destination format.
	/// </summary>
	internal class ScaleTransform : MatrixColorTransform
	{
		private double scale0;

		private double scale1;

		private double scale2;

		/// <summary>
		/// The diagonal matrix given to the base lets inherited members such as Transform, the byte
		/// methods, IsIdentity and CreateOptimizedWith apply the same scaling, while the three
		/// fields repeat the diagonal for the loop below; both must hold the same factors.
		/// </summary>
		internal ScaleTransform(ColorSpaceFormat colorSpace, double scale0, double scale1, double scale2) : base(StringTable.lwd(), Matrix3x3.CreateScale(scale0, scale1, scale2), colorSpace, colorSpace)
		{
			this.scale0 = scale0;
			this.scale1 = scale1;
			this.scale2 = scale2;
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// Each color is three doubles, hence the count times three. Only the diagonal products
			// are computed: factors (2, 1, 0.5) turn (0.2, 0.4, 0.6) into (0.4, 0.4, 0.3), the
			// full matrix product without its six zero terms.
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				destColorChannels[destIndex] = sourceColorChannels[sourceIndex] * this.scale0;
				destColorChannels[destIndex + 1] = sourceColorChannels[sourceIndex + 1] * this.scale1;
				destColorChannels[destIndex + 2] = sourceColorChannels[sourceIndex + 2] * this.scale2;
				sourceIndex += 3;
				destIndex += 3;
			}
		}
	}

	/// <summary>
	/// Applies DecodeGamma22 to each channel and keeps the channel order, unlike SrgbGammaTransform.
	/// </summary>
	internal class InverseGammaTransform : GammaDecodeTransform
	{
		/// <summary>
		/// Gamma decoding with the gamma 2.2.
		/// </summary>
		static double DecodeGamma22(double value)
		{
		    // Zero and negative inputs give 0 without reaching Math.Pow; 0.5 becomes about 0.2176
		    // and 1 stays 1.
		    return value <= 0.0 ? 0.0 : System.Math.Pow(value, 2.2);
		}

		internal InverseGammaTransform()
		{
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// Channels are read and written at the same offsets, three doubles per color, so each
			// destination triple keeps the source order.
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				destColorChannels[destIndex] = DecodeGamma22(sourceColorChannels[sourceIndex]);
				destColorChannels[destIndex + 1] = DecodeGamma22(sourceColorChannels[sourceIndex + 1]);
				destColorChannels[destIndex + 2] = DecodeGamma22(sourceColorChannels[sourceIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}
	}

	/// <summary>
	/// Reduces three source channels to one destination channel using a flat table, where the other
	/// table classes hold a jagged one.
	/// </summary>
	internal class ThreeToOneLutTransform : ColorTransform
	{
		internal ThreeToOneLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[] lut, int gridPointCount)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(1)))
		{
		    this.lut = lut;
		    this.gridPointCount = gridPointCount;
		}

		private double[] lut;

		private int gridPointCount;

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			// The clamped values are passed unscaled together with gridPointCount, unlike
			// SingleInputLutTransform, which multiplies by gridPointCount - 1 before calling
			// Evaluate.
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]), ColorConstants.Clamp(sourceColorChannels[1]), ColorConstants.Clamp(sourceColorChannels[2]), this.lut, this.gridPointCount, out destColorChannels[0]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// The source advances three values per color but the destination only one; a count of
			// 2 reads six doubles and writes two.
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out destColorChannels[destIndex]);
				sourceIndex += 3;
				destIndex++;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out double value);
				// One byte per color: the single interpolated value times 255, passed to
				// RoundToByte.
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value);
				sourceIndex += 3;
				destIndex++;
			}
		}
	}

	/// <summary>
	/// Maps three channels to three through a jagged table with the same number of grid points on
	/// every axis.
	/// </summary>
	internal class RgbLutTransform : ColorTransform
	{
		internal RgbLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] lut, int gridPointCount)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
		{
		    this.lut = lut;
		    this.gridPointCount = gridPointCount;
		}

		private double[][] lut;

		private int gridPointCount;

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			// As in ThreeToOneLutTransform, the clamped values are not scaled here and the grid
			// point count travels with them to Evaluate.
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]), ColorConstants.Clamp(sourceColorChannels[1]), ColorConstants.Clamp(sourceColorChannels[2]), this.lut, this.gridPointCount, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// Byte channels are only divided by 255, with no Clamp call; the byte 51 arrives
				// as 0.2.
				LutInterpolator.Evaluate(sourceColorChannels[sourceIndex] / 255.0, sourceColorChannels[sourceIndex + 1] / 255.0, sourceColorChannels[sourceIndex + 2] / 255.0, this.lut, this.gridPointCount, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out double value0, out double value1, out double value2);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				sourceIndex += 3;
				destIndex += 3;
			}
		}
	}

	/// <summary>
	/// Like RgbLutTransform but with a separate grid size per axis, so each input is scaled to its
	/// own grid before interpolation.
	/// </summary>
	internal class ScaledRgbLutTransform : ColorTransform
	{
		internal ScaledRgbLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] lut, int[] gridSizes)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
		{
		    this.lut = lut;
		    this.gridSizes = gridSizes;
		    // The scales are computed once from the first three grid sizes, so gridSizes needs at
		    // least three entries; with sizes (9, 17, 33) the input (0.5, 0.5, 0.5) becomes
		    // positions (4, 8, 16).
		    this.scale0 = gridSizes[0] - 1;
		    this.scale1 = gridSizes[1] - 1;
		    this.scale2 = gridSizes[2] - 1;
		}

		private double[][] lut;

		private int[] gridSizes;

		private int scale0;

		private int scale1;

		private int scale2;

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			// Each axis uses its own factor: an input of 0.25 on an axis with 17 grid points gives
			// position 4.
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]) * scale0, ColorConstants.Clamp(sourceColorChannels[1]) * scale1, ColorConstants.Clamp(sourceColorChannels[2]) * scale2, this.lut, this.gridSizes, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * scale0, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]) * scale1, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]) * scale2, this.lut, this.gridSizes, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// Byte input is divided by 255 and scaled like the double path but without Clamp;
				// byte 255 on a 17-point axis gives position 16.
				LutInterpolator.Evaluate(sourceColorChannels[sourceIndex] / 255.0 * scale0, sourceColorChannels[sourceIndex + 1] / 255.0 * scale1, sourceColorChannels[sourceIndex + 2] / 255.0 * scale2, this.lut, this.gridSizes, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * scale0, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]) * scale1, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]) * scale2, this.lut, this.gridSizes, out double value0, out double value1, out double value2);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				sourceIndex += 3;
				destIndex += 3;
			}
		}
	}

	/// <summary>
	/// Maps three source channels to four destination channels through a jagged table with one grid
	/// point count for all axes.
	/// </summary>
	internal class CmykLutTransform : ColorTransform
	{
		internal CmykLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] lut, int gridPointCount)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(4)))
		{
		    this.lut = lut;
		    this.gridPointCount = gridPointCount;
		}

		private double[][] lut;

		private int gridPointCount;

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]), ColorConstants.Clamp(sourceColorChannels[1]), ColorConstants.Clamp(sourceColorChannels[2]), this.lut, this.gridPointCount, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2], out destColorChannels[3]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2], out destColorChannels[destIndex + 3]);
				sourceIndex += 3;
				// The destination advances by four per color while the source advances by three,
				// so the destination buffer needs four times sourceColorCount values from
				// destIndex.
				destIndex += 4;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]), ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]), this.lut, this.gridPointCount, out double value0, out double value1, out double value2, out double value3);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				// The fourth byte is converted exactly like the other three.
				destColorChannels[destIndex + 3] = ColorConstants.RoundToByte(255.0 * value3);
				sourceIndex += 3;
				destIndex += 4;
			}
		}
	}

	/// <summary>
	/// Three-to-four table transform with per-axis grid sizes, scaling each input itself as
	/// ScaledRgbLutTransform does.
	/// </summary>
	internal class ScaledCmykLutTransform : ColorTransform
	{
		internal ScaledCmykLutTransform(ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace, double[][] lut, int[] gridSizes)
		    : base(string.Empty, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(4)))
		{
		    this.lut = lut;
		    this.gridSizes = gridSizes;
		    // Same precomputation as ScaledRgbLutTransform: gridSizes must have at least three
		    // entries, and the array itself is kept for Evaluate.
		    this.scale0 = gridSizes[0] - 1;
		    this.scale1 = gridSizes[1] - 1;
		    this.scale2 = gridSizes[2] - 1;
		}

		private double[][] lut;

		private int[] gridSizes;

		private int scale0;

		private int scale1;

		private int scale2;

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[0]) * scale0, ColorConstants.Clamp(sourceColorChannels[1]) * scale1, ColorConstants.Clamp(sourceColorChannels[2]) * scale2, this.lut, this.gridSizes, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2], out destColorChannels[3]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// Source stride three, destination stride four, each position already scaled to
				// its own axis.
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * scale0, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]) * scale1, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]) * scale2, this.lut, this.gridSizes, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2], out destColorChannels[destIndex + 3]);
				sourceIndex += 3;
				destIndex += 4;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				LutInterpolator.Evaluate(ColorConstants.Clamp(sourceColorChannels[sourceIndex]) * scale0, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 1]) * scale1, ColorConstants.Clamp(sourceColorChannels[sourceIndex + 2]) * scale2, this.lut, this.gridSizes, out double value0, out double value1, out double value2, out double value3);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				destColorChannels[destIndex + 3] = ColorConstants.RoundToByte(255.0 * value3);
				sourceIndex += 3;
				destIndex += 4;
			}
		}
	}
}
