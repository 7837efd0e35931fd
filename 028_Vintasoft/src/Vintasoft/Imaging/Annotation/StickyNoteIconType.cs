namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the type of icon of StickyNoteAnnotation.
    /// </summary>
    public enum StickyNoteIconType
    {
        /// <summary>
        /// Custom icon.
        /// </summary>
        Custom,

        /// <summary>
        /// Comment icon.
        /// </summary> 
        Comment,

        /// <summary>
        /// Insert icon.
        /// </summary> 
        Insert,

        /// <summary>
        /// Note icon.
        /// </summary> 
        Note,

        /// <summary>
        /// Paragraph icon.
        /// </summary> 
        Paragraph,

        /// <summary>
        /// New Paragraph icon.
        /// </summary> 
        NewParagraph,

        /// <summary>
        /// Key icon.
        /// </summary> 
        Key,

        /// <summary>
        /// Help icon.
        /// </summary> 
        Help
    }
}
