using System;

namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available signature flags of PDF document.
    /// </summary>
    [Flags]
    public enum PdfDocumentSignatureFlags : int
    {
        /// <summary>
        /// Undefined is zero, so HasFlag(Undefined) is always true; both real flags may be set
        /// together (value 3).
        /// </summary>
        Undefined = 0,
        SignaturesExist = 1,
        AppendOnly = 2,
    }
}
