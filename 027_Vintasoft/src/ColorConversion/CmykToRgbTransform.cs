using System;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ColorManagement;

namespace ColorConversion
{
    /// <summary>
    /// Convert the CMYK values to RGB values.
    /// </summary>
    internal partial class CmykToRgbTransform : ColorTransform
    {
        internal CmykToRgbTransform()
            : base(ColorManagementResources.CmykToRgbColorTransformDescription,
        ColorSpaceFormats.Cmyk, ColorSpaceFormats.Rgb)
        {
        }



        /// <summary>
        /// No per-instance state is written, so concurrent calls do not interfere.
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
            double c = sourceColorChannels[0];
            double m = sourceColorChannels[1];
            double y = sourceColorChannels[2];
            double k = sourceColorChannels[3];

            Cmyk2RgbDoNotUse(c, m, y, k, out destColorChannels[0], out destColorChannels[1], out destColorChannels[2]);
        }

        public override void TransformVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            // Four CMYK channels are read and three RGB channels written per color, so the source
            // and dest indexes advance at different rates.
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                double c = sourceColorChannels[sourceIndex];
                double m = sourceColorChannels[sourceIndex + 1];
                double y = sourceColorChannels[sourceIndex + 2];
                double k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }



        public override void TransformFrom8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            double[] destColorChannels,
            int destIndex)
        {
            // The bytes are passed through unscaled; any scaling happens inside the called
            // routine.
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                byte c = sourceColorChannels[sourceIndex];
                byte m = sourceColorChannels[sourceIndex + 1];
                byte y = sourceColorChannels[sourceIndex + 2];
                byte k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }

        public override void TransformTo8bitVector(
            double[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                double c = sourceColorChannels[sourceIndex];
                double m = sourceColorChannels[sourceIndex + 1];
                double y = sourceColorChannels[sourceIndex + 2];
                double k = sourceColorChannels[sourceIndex + 3];

                // This byte-output path calls Blend_Cmyk2, while the other paths call
                // Cmyk2RgbDoNotUse.
                Blend_Cmyk2(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }

        public override void Transform8bitVector(
            byte[] sourceColorChannels,
            int sourceIndex,
            int sourceColorCount,
            byte[] destColorChannels,
            int destIndex)
        {
            // Byte in and byte out at 4 channels to 3, with no intermediate double buffer.
            int end = sourceIndex + (sourceColorCount * 4);
            while (sourceIndex < end)
            {
                byte c = sourceColorChannels[sourceIndex];
                byte m = sourceColorChannels[sourceIndex + 1];
                byte y = sourceColorChannels[sourceIndex + 2];
                byte k = sourceColorChannels[sourceIndex + 3];

                Cmyk2RgbDoNotUse(c, m, y, k,
                    out destColorChannels[destIndex], out destColorChannels[destIndex + 1], out destColorChannels[destIndex + 2]);

                sourceIndex += 4;
                destIndex += 3;
            }
        }
    }
}
