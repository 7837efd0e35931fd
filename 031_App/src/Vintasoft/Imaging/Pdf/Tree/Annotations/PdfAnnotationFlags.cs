using System;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The flags of an annotation (the F entry, PDF 32000-1, 12.5.3).
    /// </summary>
    [Flags]
    public enum PdfAnnotationFlags : int
    {
        Invisible = 1,
        Hidden = 2,
        Print = 4,
        NoView = 32,
        ToggleNoView = 256,
    }
}
