namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the type of collapsed StickyNoteAnnotation.
    /// </summary>
    public enum StickyNoteAnnotationCollapsedType
    {
        /// <summary>
        /// Value of StickyNoteAnnotation type is Text.
        /// </summary> 
        Text,

        /// <summary>
        /// Value of StickyNoteAnnotation type is Image.
        /// </summary> 
        Image
    }
}
