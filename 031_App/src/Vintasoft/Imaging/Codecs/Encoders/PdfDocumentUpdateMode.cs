using System;

namespace Vintasoft.Imaging.Codecs.Encoders
{
    /// <summary>
    /// Specifies how the <see cref="PdfEncoder"/> updates an existing PDF document.
    /// </summary>
    [Flags]
    public enum PdfDocumentUpdateMode
    {
        /// <summary>Saved pages are not written again; changes are appended.</summary>
        DoNotUpdateSavedPages = 0,
        /// <summary>The whole document is written again.</summary>
        UpdateSavedPages = 1,
        /// <summary>Unused pages and names are removed, new pages are saved.</summary>
        RemovePidsOfSavedPagesAndSaveNewPages = 2,
        /// <summary>Pages of the source document that are not used any more are removed.</summary>
        RemoveWholeSourceDocument = 4,
    }
}
