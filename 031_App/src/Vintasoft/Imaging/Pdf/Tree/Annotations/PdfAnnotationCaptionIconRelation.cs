namespace Vintasoft.Imaging.Pdf.Tree.Annotations
{
    /// <summary>
    /// Specifies available relations between caption and icon of annotation.
    /// </summary>
    public enum PdfAnnotationCaptionIconRelation : int
    {
        /// <summary>
        /// NoIcon is zero and so the default relation.
        /// </summary>
        NoIcon = 0,
        NoCaption = 1,
        /// <summary>
        /// The five caption placements follow NoIcon and NoCaption; their numbers are consecutive.
        /// </summary>
        CaptionBelowIcon = 2,
        CaptionAboveIcon = 3,
        CaptionToRightIcon = 4,
        CaptionToLeftIcon = 5,
        CaptionOverIcon = 6,
    }
}
