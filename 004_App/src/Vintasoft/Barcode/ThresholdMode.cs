using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// How the binarization threshold is chosen.
    /// </summary>
    public enum ThresholdMode
    {
        Automatic,
    }
}
