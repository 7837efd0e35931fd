using System;

namespace Vintasoft.Barcode.QualityTests
{
    /// <summary>
    /// ISO 15416 grade of a linear symbol.
    /// </summary>
    public enum ISO15416QualityGrade
    {
        Unavailable,
        A,
        B,
        C,
        D,
        F,
    }
}
