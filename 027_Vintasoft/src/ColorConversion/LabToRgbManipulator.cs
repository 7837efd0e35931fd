/*
 * Converts a row of 3-byte pixels by reading the first byte as unsigned and the other two as
 * signed, passing them through LabToXyz and then XyzToRgb, and writing the three results in
 * reverse order. The constructor fills three gamma tables, one per channel, before any row is
 * converted.
 */
using System;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
	internal partial class LabToRgbManipulator : PixelConverter
	{
		#region Constants

		/// <summary>
		/// Represents the x-axis value of the source white point in the CIE 1931 XYZ color space.
		/// </summary>
		private const double SourceWhiteX = 96.425003;
		/// <summary>
		/// Represents the y-axis value of the source white point in the CIE 1931 XYZ color space.
		/// </summary>
		private const double SourceWhiteY = 100.0;
		/// <summary>
		/// Represents the z-axis value of the source white point in the CIE 1931 XYZ color space.
		/// </summary>
		private const double SourceWhiteZ = 82.468002;

		private const int TableSteps = 1500;

		private const double XyzScaleX = 100.0;
		private const double XyzScaleY = 100.0;
		private const double XyzScaleZ = 100.0;

		private const uint MaxRed = 255;
		private const uint MaxGreen = 255;
		private const uint MaxBlue = 255;

		private const double RedRange = 1.0;
		private const double GreenRange = 1.0;
		private const double BlueRange = 1.0;

		private const double mso_f = 0.066;
		private const double msp_f = 0.066;
		private const double msq_f = 0.066;

		private const double msr_f = 2.4;
		private const double mss_f = 2.4;
		private const double mst_f = 2.4;

		#endregion


		#region Fields

		private double[] redGammaTable;

		private double[] greenGammaTable;

		private double[] blueGammaTable;

		#endregion


        #region Constructors

        internal LabToRgbManipulator(PixelManipulator pixelManipulator)
			: base(pixelManipulator)
		{
			// Each table holds 1501 samples of 255 * (i / 1500)^(1/2.4), so index 0 gives 0, index
			// 1500 gives 255 and index 375 gives about 143.1; all three tables get the same
			// values.
			double gammaValue = 1.0 / (double)2.4;
			this.redGammaTable = new double[1501];

			for (int i = 0; i <= 1500; ++i)
			{
				this.redGammaTable[i] = byte.MaxValue * Math.Pow(i / (double)1500, gammaValue);
			}

			gammaValue = 1.0 / (double)2.4;
			this.greenGammaTable = new double[1501];

			for (int i = 0; i <= 1500; ++i)
			{
				this.greenGammaTable[i] = byte.MaxValue * Math.Pow(i / (double)1500, gammaValue);
			}

			gammaValue = 1.0 / (double)2.4;
			this.blueGammaTable = new double[1501];

			for (int i = 0; i <= 1500; ++i)
			{
				this.blueGammaTable[i] = byte.MaxValue * Math.Pow(i / (double)1500, gammaValue);
			}
		}

		#endregion



		#region Methods

		internal override void ConvertRow(int colorChannelCount, byte[] x, int sourceStartIndex, int sourceLength, byte[] y, int destStartIndex, int destLength)
		{
			int sourceEndIndex = sourceStartIndex + sourceLength;
			int destIndex = destStartIndex;
			while (sourceStartIndex < sourceEndIndex)
			{
				uint r = x[sourceStartIndex];
				// The sbyte cast maps bytes 128..255 to -128..-1, so 200 becomes -56, while the
				// first byte stays in 0..255.
				int g = (sbyte)x[sourceStartIndex + 1];
				int b = (sbyte)x[sourceStartIndex + 2];

				double l;
				double m;
				double n;
				LabToXyz(r, g, b, out l, out m, out n);

				uint luminocity;
				uint a;
				uint bb;
				XyzToRgb(l, m, n, out luminocity, out a, out bb);

				// The byte casts keep only the low 8 bits, so XyzToRgb is expected to give values
				// of 0..255; its last output is written first.
				y[destIndex] = (byte)bb;
				y[destIndex + 1] = (byte)a;
				y[destIndex + 2] = (byte)luminocity;

				// Both indexes move by three, so sourceLength is a byte count that is expected to
				// be a multiple of three.
				sourceStartIndex += 3;
				destIndex += 3;
			}
		}

		#endregion
	}
}
