namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available types of destination.
    /// </summary>
    public enum PdfDestinationType : int
    {
        /// <summary>
        /// XYZoom is zero and so the default; the three FitBBox values follow the three page-based
        /// fit kinds in the same order.
        /// </summary>
        XYZoom = 0,
        Fit = 1,
        FitHorizontal = 2,
        FitVertical = 3,
        FitRectangle = 4,
        FitBBox = 5,
        FitBBoxHorizontal = 6,
        FitBBoxVertical = 7,
    }
}
