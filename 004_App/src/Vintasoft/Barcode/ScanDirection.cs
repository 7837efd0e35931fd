using System;

namespace Vintasoft.Barcode
{
    /// <summary>
    /// Directions in which an image is scanned for barcodes, as flags.
    /// </summary>
    [Flags]
    public enum ScanDirection
    {
        LeftToRight = 1,
        RightToLeft = 2,
        TopToBottom = 4,
        BottomToTop = 8,
    }
}
