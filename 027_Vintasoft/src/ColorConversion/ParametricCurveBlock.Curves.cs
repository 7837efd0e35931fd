using System;

namespace ColorConversion
{
    /// <summary>
    /// The curves that a parametric curve tag value gives.
    /// </summary>
    internal partial class ParametricCurveBlock
    {
        /// <summary>
        /// The forward and inverse curves both have 256 entries, sampled at i / 255.
        /// </summary>
        const int CurveSize = 256;

        /// <summary>
        /// Evaluates the parametric function at x (0..1).
        /// </summary>
        double Evaluate(double x)
        {
            double y;
            switch (functionType)
            {
                case ChannelOrder.Gamma:
                    y = Math.Pow(x, gamma);
                    break;
                case ChannelOrder.Cie122:
                    // Below x = -b/a the base a*x + b would be negative and Math.Pow would give
                    // NaN, so the curve is held at 0 there.
                    y = x >= -coefficientB / coefficientA ? Math.Pow(coefficientA * x + coefficientB, gamma) : 0.0;
                    break;
                case ChannelOrder.Iec61966:
                    y = x >= -coefficientB / coefficientA ? Math.Pow(coefficientA * x + coefficientB, gamma) + coefficientC : coefficientC;
                    break;
                case ChannelOrder.Srgb:
                    // Below the threshold d the curve is the linear segment c*x, not the power
                    // segment.
                    y = x >= coefficientD ? Math.Pow(coefficientA * x + coefficientB, gamma) : coefficientC * x;
                    break;
                case ChannelOrder.Extended:
                    y = x >= coefficientD ? Math.Pow(coefficientA * x + coefficientB, gamma) + coefficientE : coefficientC * x + coefficientF;
                    break;
                default:
                    throw new NotSupportedException();
            }
            // Every function type is clamped to 0..1, so the curves never leave that range.
            return ColorConstants.Clamp(y);
        }

        internal override double[] GetForwardCurve()
        {
            // Parsing is deferred until a curve is first requested.
            if (!IsParsed())
                Parse();
            double[] curve = new double[CurveSize];
            for (int i = 0; i < CurveSize; i++)
                curve[i] = Evaluate(i / (double)(CurveSize - 1));
            return curve;
        }

        /// <summary>
        /// Gets the inverse curve; fails when the function is not increasing.
        /// </summary>
        internal override bool TryGetCurveValues(out double[] values)
        {
            if (!IsParsed())
                Parse();
            // values stays null whenever false is returned.
            values = null;
            // The forward function is sampled 4096 times so the inverse is finer than its 256
            // entries.
            const int sampleCount = 4096;
            double[] forward = new double[sampleCount];
            for (int i = 0; i < sampleCount; i++)
            {
                forward[i] = Evaluate(i / (double)(sampleCount - 1));
                // Any decrease between samples means the function cannot be inverted, so the call
                // fails.
                if (i > 0 && forward[i] < forward[i - 1])
                    return false;
            }
            // A curve that is flat end to end has no usable inverse, so the call also fails.
            if (forward[sampleCount - 1] <= forward[0])
                return false;

            double[] inverse = new double[CurveSize];
            int j = 0;
            for (int i = 0; i < CurveSize; i++)
            {
                double y = i / (double)(CurveSize - 1);
                // Both y and forward only increase, so j never moves backward and the scan is
                // linear overall.
                while (j < sampleCount - 1 && forward[j + 1] < y)
                    j++;
                // A target above the last forward sample maps to 1.0.
                if (j >= sampleCount - 1)
                {
                    inverse[i] = 1.0;
                    continue;
                }
                double span = forward[j + 1] - forward[j];
                // A flat span gives fraction 0, which avoids dividing by zero. The result is (j +
                // fraction) / 4095. For example, j = 2047 with fraction 0.5 gives 0.5.
                double fraction = span > 0 ? (y - forward[j]) / span : 0.0;
                inverse[i] = ColorConstants.Clamp((j + Math.Max(0.0, Math.Min(1.0, fraction))) / (sampleCount - 1));
            }
            values = inverse;
            return true;
        }
    }
}
