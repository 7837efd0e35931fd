namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The line ending styles of line, polyline and free text annotations (PDF 32000-1, table 176).
    /// </summary>
    public enum PdfAnnotationLineEndingStyle : int
    {
        None = 0,
        Square = 1,
        Circle = 2,
        Diamond = 3,
        OpenArrow = 4,
        ClosedArrow = 5,
        Butt = 6,
        ROpenArrow = 7,
        RClosedArrow = 8,
        Slash = 9,
    }
}
