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

        /// <summary>
        /// Converts a length in the specified unit of measure to device-independent pixels
        /// (1/96 inch).
        /// </summary>
        public static double ConvertToDeviceIndependentPixels(double value, UnitOfMeasure unitOfMeasure)
        {
            return ConvertToPixels(value, unitOfMeasure, 96);
        }

        /// <summary>
        /// Converts a length in the specified unit of measure to PDF user units (1/72 inch).
        /// </summary>
        public static double ConvertToPdfUserUnits(double value, UnitOfMeasure unitOfMeasure)
        {
            return ConvertToPixels(value, unitOfMeasure, 72);
        }

    }
}
