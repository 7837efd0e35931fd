using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Units of a length given to the writer settings.
    /// </summary>
    public enum UnitOfMeasure
    {
        Inches,
        Centimeters,
        Millimeters,
    }
}
