/*
 * Numbers PDF action kinds 0 to 20 without gaps; Unsupported is 0, so a default or uninitialized
 * value reads as Unsupported.
 */
namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available types of PDF action.
    /// </summary>
    public enum PdfActionType : int
    {
        Unsupported = 0,
        GoTo = 1,
        Launch = 2,
        URI = 3,
        SubmitForm = 4,
        ResetForm = 5,
        ImportData = 6,
        JavaScript = 7,
        Hide = 8,
        GoToR = 9,
        GoToE = 10,
        Thread = 11,
        Sound = 12,
        Movie = 13,
        Named = 14,
        SetOCGState = 15,
        Rendition = 16,
        Trans = 17,
        GoTo3DView = 18,
        SetState = 19,
        /// <summary>
        /// NOP is the highest code; casting an int above 20 still compiles but names no member.
        /// </summary>
        NOP = 20,
    }
}
