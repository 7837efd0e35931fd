using System;

namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available intents of optional content.
    /// </summary>
    [Flags]
    public enum PdfOptionalContentIntent : int
    {
        /// <summary>
        /// Any is zero, so HasFlag(Any) is always true; test for Any with equality instead.
        /// </summary>
        Any = 0,
        /// <summary>
        /// Design and View are separate bits, so both may be set together (value 3).
        /// </summary>
        Design = 1,
        View = 2,
    }
}
