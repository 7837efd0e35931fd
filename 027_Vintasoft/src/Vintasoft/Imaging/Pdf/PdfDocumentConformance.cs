namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Levels are single bits, so a document can declare several at once. Undefined is zero and
    /// cannot be tested with HasFlag.
    /// </summary>
    [System.FlagsAttribute()]
    public enum PdfDocumentConformance : int
    {
        Undefined = 0,
        PdfA_1a = 1,
        PdfA_1b = 2,
        PdfA_2a = 4,
        PdfA_2b = 8,
        PdfA_2u = 16,
        PdfA_3a = 32,
        PdfA_3b = 64,
        PdfA_3u = 128,
        /// <summary>No conformance (the name the PDF part uses).</summary>
        NoConformance = Undefined,
        /// <summary>PDF/A-1b (the name the PDF part uses).</summary>
        PdfA1b = PdfA_1b,
        /// <summary>PDF/A-2b (the name the PDF part uses).</summary>
        PdfA2b = PdfA_2b,
        /// <summary>PDF/A-3b (the name the PDF part uses).</summary>
        PdfA3b = PdfA_3b,
    }
}
