namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available submit formats of interactive form field.
    /// </summary>
    public enum PdfInteractiveFormFieldSubmitFormat : int
    {
        /// <summary>
        /// HTML is zero and so the default submit format.
        /// </summary>
        HTML = 0,
        FDF = 1,
        XFDF = 2,
        PDF = 3,
    }
}
