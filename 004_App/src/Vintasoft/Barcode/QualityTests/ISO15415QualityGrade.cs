using System;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// ISO 15415 grade of a 2D symbol.
    /// </summary>
    public enum ISO15415QualityGrade
    {
        Unavailable,
    }
}
