using System;

namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// The flags of an annotation (the F entry, PDF 32000-1, 12.5.3).
    /// </summary>
    [Flags]
    public enum PdfAnnotationFlags : int
    {
        None = 0,
        Invisible = 1,
        Hidden = 2,
        Print = 4,
        NoZoom = 8,
        NoRotate = 16,
        NoView = 32,
        ReadOnly = 64,
        Locked = 128,
        ToggleNoView = 256,
        LockedContents = 512,
    }
}
