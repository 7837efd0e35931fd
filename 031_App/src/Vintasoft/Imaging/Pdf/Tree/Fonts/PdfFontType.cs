namespace Vintasoft.Imaging.Pdf.Tree.Fonts
{
    /// <summary>
    /// Specifies available types of PDF font.
    /// </summary>
    public enum PdfFontType : int
    {
        /// <summary>
        /// Undefined is zero; the two CID font kinds come last.
        /// </summary>
        Undefined = 0,
        Type0 = 1,
        Type1 = 2,
        MMType1 = 3,
        Type3 = 4,
        TrueType = 5,
        CIDFontType0 = 6,
        CIDFontType2 = 7,
    }
}
