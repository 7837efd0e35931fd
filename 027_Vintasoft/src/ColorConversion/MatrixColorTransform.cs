/*
 * Provides a 3×3 matrix type, a color transform that applies it to interleaved three-channel
 * colors, and an RGB transform that applies the sRGB encoding curve while reversing channel order.
 * Matrix3x3 keeps its nine elements row by row and offers products, inversion and tolerance
 * checks. MatrixColorTransform runs every color through TransformPoint and uses Multiply both to
 * merge two matrix transforms and to test whether two cancel. SrgbGammaTransform evaluates the
 * curve's power term with four polynomials, one per input range, and for byte output reuses the
 * previous result while consecutive source colors repeat.
 */
using System;
using Vintasoft.Imaging.ColorManagement;

using Vintasoft.Imaging.ImageColors;

namespace ColorConversion
{
	/// <summary>
	/// Elements are named by row then column, so m12 is row 1, column 2; no member shown changes
	/// them after construction, and every operation returns a new value.
	/// </summary>
	internal struct Matrix3x3
	{
		private double m11;

		private double m12;

		private double m13;

		private double m21;

		private double m22;

		private double m23;

		private double m31;

		private double m32;

		private double m33;

		internal Matrix3x3(double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33)
		{
			this.m11 = m11;
			this.m12 = m12;
			this.m13 = m13;
			this.m21 = m21;
			this.m22 = m22;
			this.m23 = m23;
			this.m31 = m31;
			this.m32 = m32;
			this.m33 = m33;
		}

		/// <summary>
		/// The Get accessors return single elements; the arithmetic below reads the fields
		/// directly.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM11()
		{
			return this.m11;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM12()
		{
			return this.m12;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM13()
		{
			return this.m13;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM21()
		{
			return this.m21;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM22()
		{
			return this.m22;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM23()
		{
			return this.m23;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM31()
		{
			return this.m31;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM32()
		{
			return this.m32;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double GetM33()
		{
			return this.m33;
		}

		/// <summary>
		/// Treats the vector as a column and returns the matrix times it, with the same arithmetic
		/// as TransformPoint.
		/// </summary>
		internal XyzVector MultiplyVector(XyzVector vector)
		{
			double x = vector.GetX();
			double y = vector.GetY();
			double z = vector.GetZ();
			double resultX = this.m11 * x + this.m12 * y + this.m13 * z;
			double resultY = this.m21 * x + this.m22 * y + this.m23 * z;
			double resultZ = this.m31 * x + this.m32 * y + this.m33 * z;
			return new XyzVector(resultX, resultY, resultZ);
		}

		internal void TransformPoint(double x, double y, double z, out double resultX, out double resultY, out double resultZ)
		{
			// x, y and z are copied in as parameters before any out is written, so the outputs may
			// refer to the same array slots as the inputs.
			resultX = this.m11 * x + this.m12 * y + this.m13 * z;
			resultY = this.m21 * x + this.m22 * y + this.m23 * z;
			resultZ = this.m31 * x + this.m32 * y + this.m33 * z;
		}

		/// <summary>
		/// Returns this times matrix, with this on the left; applying the product to a vector
		/// equals applying matrix first and then this. CreateScale(2, 2, 2).Multiply(CreateScale(1,
		/// 3, 1)) is the diagonal (2, 6, 2).
		/// </summary>
		internal Matrix3x3 Multiply(Matrix3x3 matrix)
		{
			double r11 = this.m11 * matrix.m11 + this.m12 * matrix.m21 + this.m13 * matrix.m31;
			double r12 = this.m11 * matrix.m12 + this.m12 * matrix.m22 + this.m13 * matrix.m32;
			double r13 = this.m11 * matrix.m13 + this.m12 * matrix.m23 + this.m13 * matrix.m33;
			double r21 = this.m21 * matrix.m11 + this.m22 * matrix.m21 + this.m23 * matrix.m31;
			double r22 = this.m21 * matrix.m12 + this.m22 * matrix.m22 + this.m23 * matrix.m32;
			double r23 = this.m21 * matrix.m13 + this.m22 * matrix.m23 + this.m23 * matrix.m33;
			double r31 = this.m31 * matrix.m11 + this.m32 * matrix.m21 + this.m33 * matrix.m31;
			double r32 = this.m31 * matrix.m12 + this.m32 * matrix.m22 + this.m33 * matrix.m32;
			double r33 = this.m31 * matrix.m13 + this.m32 * matrix.m23 + this.m33 * matrix.m33;
			return new Matrix3x3(r11, r12, r13, r21, r22, r23, r31, r32, r33);
		}

		internal double Determinant()
		{
			// Rule-of-Sarrus expansion: three products along the down-right diagonals minus three
			// along the down-left ones; a diagonal matrix gives m11·m22·m33.
			return this.m11 * this.m22 * this.m33 + this.m12 * this.m23 * this.m31 + this.m13 * this.m21 * this.m32 - this.m13 * this.m22 * this.m31 - this.m11 * this.m23 * this.m32 - this.m12 * this.m21 * this.m33;
		}

		internal Matrix3x3 Invert()
		{
			double determinant = this.Determinant();
			// Only an exact zero is rejected; any nonzero determinant, however small, is divided
			// through in CreateInverse.
			if (determinant == 0.0)
			{
				throw new InvalidOperationException();
			}
			return this.CreateInverse(determinant);
		}

		internal bool TryInvert(out Matrix3x3 inverse)
		{
			double determinant = this.Determinant();
			bool result;
			if (determinant == 0.0)
			{
				// On failure the output is the all-zero default matrix and the method returns
				// false instead of throwing.
				inverse = default(Matrix3x3);
				result = false;
			}
			else
			{
				inverse = this.CreateInverse(determinant);
				result = true;
			}
			return result;
		}

		internal bool IsIdentity(double tolerance)
		{
			// Each element must lie within tolerance of the identity, inclusive; a tolerance of 0
			// requires exact ones and zeros.
			return System.Math.Abs(this.m11 - 1.0) <= tolerance && System.Math.Abs(this.m12 - 0.0) <= tolerance && System.Math.Abs(this.m13 - 0.0) <= tolerance && System.Math.Abs(this.m21 - 0.0) <= tolerance && System.Math.Abs(this.m22 - 1.0) <= tolerance && System.Math.Abs(this.m23 - 0.0) <= tolerance && System.Math.Abs(this.m31 - 0.0) <= tolerance && System.Math.Abs(this.m32 - 0.0) <= tolerance && System.Math.Abs(this.m33 - 1.0) <= tolerance;
		}

		internal bool IsZero(double tolerance)
		{
			// The same per-element inclusive test, against zero.
			return System.Math.Abs(this.m11) <= tolerance && System.Math.Abs(this.m12) <= tolerance && System.Math.Abs(this.m13) <= tolerance && System.Math.Abs(this.m21) <= tolerance && System.Math.Abs(this.m22) <= tolerance && System.Math.Abs(this.m23) <= tolerance && System.Math.Abs(this.m31) <= tolerance && System.Math.Abs(this.m32) <= tolerance && System.Math.Abs(this.m33) <= tolerance;
		}

		internal static Matrix3x3 FromColumns(XyzVector column1, XyzVector column2, XyzVector column3)
		{
			// Each vector becomes a column, so multiplying the result by (1, 0, 0) gives column1
			// back.
			return new Matrix3x3
			{
				m11 = column1.GetX(),
				m21 = column1.GetY(),
				m31 = column1.GetZ(),
				m12 = column2.GetX(),
				m22 = column2.GetY(),
				m32 = column2.GetZ(),
				m13 = column3.GetX(),
				m23 = column3.GetY(),
				m33 = column3.GetZ()
			};
		}

		internal static Matrix3x3 CreateScale(double scaleX, double scaleY, double scaleZ)
		{
			// Off-diagonal elements are zero, so each output channel depends only on its matching
			// input.
			return new Matrix3x3(scaleX, 0.0, 0.0, 0.0, scaleY, 0.0, 0.0, 0.0, scaleZ);
		}

		private Matrix3x3 CreateInverse(double determinant)
		{
			// Each c value is the cofactor of the element with the same indices.
			double c11 = this.m22 * this.m33 - this.m23 * this.m32;
			double c12 = this.m23 * this.m31 - this.m21 * this.m33;
			double c13 = this.m21 * this.m32 - this.m22 * this.m31;
			double c21 = this.m13 * this.m32 - this.m12 * this.m33;
			double c22 = this.m11 * this.m33 - this.m13 * this.m31;
			double c23 = this.m12 * this.m31 - this.m11 * this.m32;
			double c31 = this.m12 * this.m23 - this.m13 * this.m22;
			double c32 = this.m13 * this.m21 - this.m11 * this.m23;
			double c33 = this.m11 * this.m22 - this.m12 * this.m21;
			// The cofactors are placed transposed, c21 in the first row, which gives the adjugate
			// divided by the determinant; for CreateScale(2, 4, 5) the determinant is 40 and the
			// result is the diagonal (0.5, 0.25, 0.2).
			return new Matrix3x3(c11 / determinant, c21 / determinant, c31 / determinant, c12 / determinant, c22 / determinant, c32 / determinant, c13 / determinant, c23 / determinant, c33 / determinant);
		}
	}

	internal partial class MatrixColorTransform : ColorTransform
	{
		private Matrix3x3 matrix;

		internal MatrixColorTransform(string description, Matrix3x3 matrix, ColorSpaceFormat sourceColorSpace, ColorSpaceFormat destColorSpace) : base(description, sourceColorSpace, destColorSpace)
		{
			this.matrix = matrix;
		}

		/// <summary>
		/// Builds three-channel formats from the color space types and an empty description;
		/// CreateOptimizedWith uses this when it merges two transforms.
		/// </summary>
		internal MatrixColorTransform(Matrix3x3 matrix, ColorSpaceType sourceColorSpace, ColorSpaceType destColorSpace)
			: this(string.Empty, matrix, new ColorSpaceFormat(sourceColorSpace, new ColorChannelsOrder(3)), new ColorSpaceFormat(destColorSpace, new ColorChannelsOrder(3)))
		{
		}

		public override bool IsThreadSafe
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// In-place use holds because TransformPoint takes the three source values before writing
		/// any result, and with equal indices each color is written back to the slots it was read
		/// from.
		/// </summary>
		public override bool CanUseSameBufferForSourceAndDestChannels
		{
			get
			{
				return true;
			}
		}

		public override void Transform(double[] sourceColorChannels, double[] destColorChannels)
		{
			this.matrix.TransformPoint(sourceColorChannels[0], sourceColorChannels[1], sourceColorChannels[2], out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			// Three doubles per color, so the end index lies sourceColorCount times three past
			// sourceIndex.
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				this.matrix.TransformPoint(sourceColorChannels[sourceIndex], sourceColorChannels[sourceIndex + 1], sourceColorChannels[sourceIndex + 2], out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformFrom8bitVector(byte[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// Bytes are divided by 255 before the product, so byte 255 enters as 1.0; results
				// stay unrounded doubles.
				this.matrix.TransformPoint(sourceColorChannels[sourceIndex] / 255.0, sourceColorChannels[sourceIndex + 1] / 255.0, sourceColorChannels[sourceIndex + 2] / 255.0, out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		/// <summary>
		/// Results are scaled by 255 and passed to RoundToByte before they are stored as bytes.
		/// </summary>
		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// The input is not clamped here; only the products are scaled and rounded.
				this.matrix.TransformPoint(sourceColorChannels[sourceIndex], sourceColorChannels[sourceIndex + 1], sourceColorChannels[sourceIndex + 2], out double value0, out double value1, out double value2);
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * value0);
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * value1);
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * value2);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override bool IsInverseTransform(ColorTransform transform)
		{
			// Only another MatrixColorTransform, subclasses such as ScaleTransform included, can
			// count as the inverse; anything else gives false.
			MatrixColorTransform matrixTransform = transform as MatrixColorTransform;
			bool result;
			if (matrixTransform == null)
			{
				result = false;
			}
			else
			{
				// This matrix times the other must be within 0.0005 of the identity in every
				// element; scales (2, 4, 5) and (0.5, 0.25, 0.2) pass.
				result = this.matrix.Multiply(matrixTransform.matrix).IsIdentity(0.0005);
			}
			return result;
		}

		public override bool IsIdentity()
		{
			// Uses the same 0.0005 per-element tolerance as IsInverseTransform.
			return this.matrix.IsIdentity(0.0005);
		}

		public override ColorTransform CreateOptimizedWith(ColorTransform transform)
		{
			// A result from the base class takes precedence; the matrix merge is tried only when
			// the base returns null.
			ColorTransform colorTransform = base.CreateOptimizedWith(transform);
			ColorTransform result;
			if (colorTransform != null)
			{
				result = colorTransform;
			}
			else
			{
				MatrixColorTransform matrixTransform = transform as MatrixColorTransform;
				if (matrixTransform == null)
				{
					// Null tells the caller that no merged transform exists for this pair.
					result = null;
				}
				else
				{
					// This transform runs first and transform second, so the combined matrix is
					// transform's matrix times this one; the reverse order gives a different
					// matrix whenever the two do not commute.
					Matrix3x3 combinedMatrix = matrixTransform.matrix.Multiply(this.matrix);
					// Built through the three-argument constructor, so the merged transform goes
					// from this source color space to the other's destination color space with
					// three-channel orders and an empty description.
					result = new MatrixColorTransform(combinedMatrix, base.SourceColorFormat.ColorSpace, matrixTransform.DestColorFormat.ColorSpace);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Applies the sRGB encoding to each channel and writes the three results in reversed order.
	/// </summary>
	internal class SrgbGammaTransform : RgbToBgrTransform
	{
		internal SrgbGammaTransform()
		{
		}

		public override void TransformVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, double[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				// Source channel 0 lands in destination slot 2 and channel 2 in slot 0, so (r, g,
				// b) becomes (encoded b, encoded g, encoded r).
				destColorChannels[destIndex + 2] = EncodeGamma(sourceColorChannels[sourceIndex]);
				destColorChannels[destIndex + 1] = EncodeGamma(sourceColorChannels[sourceIndex + 1]);
				destColorChannels[destIndex] = EncodeGamma(sourceColorChannels[sourceIndex + 2]);
				sourceIndex += 3;
				destIndex += 3;
			}
		}

		public override void TransformTo8bitVector(double[] sourceColorChannels, int sourceIndex, int sourceColorCount, byte[] destColorChannels, int destIndex)
		{
			int num = sourceIndex + sourceColorCount * 3;
			while (sourceIndex < num)
			{
				destColorChannels[destIndex + 2] = ColorConstants.RoundToByte(255.0 * EncodeGamma(sourceColorChannels[sourceIndex]));
				destColorChannels[destIndex + 1] = ColorConstants.RoundToByte(255.0 * EncodeGamma(sourceColorChannels[sourceIndex + 1]));
				destColorChannels[destIndex] = ColorConstants.RoundToByte(255.0 * EncodeGamma(sourceColorChannels[sourceIndex + 2]));
				sourceIndex += 3;
				destIndex += 3;
				// After a color is converted, following colors whose three doubles exactly equal
				// the previous color copy the three bytes just written, so a run of 100 identical
				// colors calls EncodeGamma only three times; the sourceIndex < num test comes
				// first, so the reads stay inside the range.
				while (sourceIndex < num && sourceColorChannels[sourceIndex] == sourceColorChannels[sourceIndex - 3] && sourceColorChannels[sourceIndex + 1] == sourceColorChannels[sourceIndex + 1 - 3] && sourceColorChannels[sourceIndex + 2] == sourceColorChannels[sourceIndex + 2 - 3])
				{
					sourceIndex += 3;
					destColorChannels[destIndex] = destColorChannels[destIndex - 3];
					destColorChannels[destIndex + 1] = destColorChannels[destIndex + 1 - 3];
					destColorChannels[destIndex + 2] = destColorChannels[destIndex + 2 - 3];
					destIndex += 3;
				}
			}
		}

		private static double EncodeGamma(double value)
		{
			double result;
			if (value < 0.0)
			{
				// Negative input uses the same breakpoints on -value and negates the result, so
				// -0.5 encodes to minus the encoding of 0.5.
				if (value > -0.0031308)
				{
					result = 12.92 * value;
				}
				else if (value > -0.07)
				{
					if (value > -0.016)
					{
						result = -(1.055 * PowSegment1(-value) - 0.055);
					}
					else
					{
						result = -(1.055 * PowSegment2(-value) - 0.055);
					}
				}
				else if (value > -0.27)
				{
					result = -(1.055 * PowSegment3(-value) - 0.055);
				}
				else
				{
					result = -(1.055 * PowSegment4(-value) - 0.055);
				}
			}
			else if (value <= 0.0031308)
			{
				result = 12.92 * value;
			}
			else if (value < 0.07)
			{
				if (value < 0.016)
				{
					result = 1.055 * PowSegment1(value) - 0.055;
				}
				else
				{
					result = 1.055 * PowSegment2(value) - 0.055;
				}
			}
			else if (value < 0.27)
			{
				result = 1.055 * PowSegment3(value) - 0.055;
			}
			else
			{
				result = 1.055 * PowSegment4(value) - 0.055;
			}
			return result;
		}

		/// <summary>
		/// Shifts value by a point inside its range and evaluates a degree-8 polynomial in Horner
		/// form; EncodeGamma calls it only for inputs in that range.
		/// </summary>
		private static double PowSegment1(double value)
		{
			value -= 0.009179324;
			return 0.1416351753968938 + value * (6.429085237145177 + value * (-204.2797335439962 + value * (11745.34244731822 + value * (-826371.7092776132 + value * (6.451815605545928E+07 + value * (-5.369099352236038E+09 + value * (4.665371776726209E+11 + value * -4.1824563456571266E+13)))))));
		}

		/// <summary>
		/// Same form around a different point, used from 0.016 up to 0.07.
		/// </summary>
		private static double PowSegment2(double value)
		{
			value -= 0.04138;
			return 0.2652544647373531 + value * (2.6709205809706087 + value * (-18.82596671781281 + value * (240.11423100158657 + value * (-3747.5537503268406 + value * (64904.46724023446 + value * (-1.1981585636555823E+06 + value * (2.3095072316084374E+07 + value * -4.5928757677084976E+08)))))));
		}

		private static double PowSegment3(double value)
		{
			value -= 0.164;
			return 0.4708164228639536 + value * (1.1961799361380934 + value * (-2.127352528700877 + value * (6.84615481797369 + value * (-26.96021333297566 + value * (117.81394037784078 + value * (-548.7607317734792 + value * (2668.914708828622 + value * -13392.038998822482)))))));
		}

		private static double PowSegment4(double value)
		{
			value -= 0.6131;
			return 0.8155890412856036 + value * (0.5542795093823762 + value * (-0.263684320507573 + value * (0.22698862292012761 + value * (-0.23910751748368797 + value * (0.2794982670526446 + value * (-0.3482394726230869 + value * (0.4530458921823291 + value * -0.6080884283831485)))))));
		}
	}
}
