/*
 * Numbers the kinds of PDF annotation from 0 to 27 with no gaps, with Undefined and Unsupported on
 * the two lowest codes, apart from every named kind.
 */
namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available types of PDF annotation.
    /// </summary>
    public enum PdfAnnotationType : int
    {
        Undefined = 0,
        /// <summary>
        /// Unsupported (1) differs from Undefined (0), so a zero-initialized field or default value
        /// reads as Undefined, never as Unsupported.
        /// </summary>
        Unsupported = 1,
        Text = 2,
        Link = 3,
        FreeText = 4,
        Line = 5,
        Square = 6,
        Circle = 7,
        Polygon = 8,
        PolyLine = 9,
        Highlight = 10,
        Underline = 11,
        Squiggly = 12,
        StrikeOut = 13,
        Stamp = 14,
        Caret = 15,
        Ink = 16,
        Popup = 17,
        FileAttachment = 18,
        Sound = 19,
        Movie = 20,
        Widget = 21,
        Screen = 22,
        PrinterMark = 23,
        TrapNet = 24,
        Watermark = 25,
        Annotation3D = 26,
        Redact = 27,
    }
}
