using System;

namespace Vintasoft.Imaging.Pdf.Drawing
{
    /// <summary>
    /// Alignment of text in a rectangle. Left and Right together (or neither) centre the text
    /// horizontally; Top and Bottom together (or neither) centre it vertically.
    /// </summary>
    [Flags]
    public enum PdfContentAlignment
    {
        /// <summary>
        /// Aligned to the left side.
        /// </summary>
        Left = 1,

        /// <summary>
        /// Aligned to the top side.
        /// </summary>
        Top = 2,

        /// <summary>
        /// Aligned to the right side.
        /// </summary>
        Right = 4,

        /// <summary>
        /// Aligned to the bottom side.
        /// </summary>
        Bottom = 8,
    }
}
