using System;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Converts lengths between units of measure and pixels.
    /// </summary>
    public static class UnitOfMeasureConverter
    {

        /// <summary>
        /// Converts a length in the specified units of measure to pixels at the specified resolution (dots per inch).
        /// </summary>
        public static double ConvertToPixels(double value, UnitOfMeasure unitOfMeasure, double resolution)
        {
            switch (unitOfMeasure)
            {
                case UnitOfMeasure.Inches:
                    return value * resolution;
                case UnitOfMeasure.Centimeters:
                    return value / 2.54 * resolution;
                case UnitOfMeasure.Millimeters:
                    return value / 25.4 * resolution;
            }
            throw new ArgumentOutOfRangeException("unitOfMeasure");
        }

    }
}
