namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the alignment of an AnnotationPen object relative to the theoretical, zero-width line.
    /// </summary>
    public enum AnnotationPenAlignment
    {
        /// <summary>
        /// Line is aligned with center of theoretical, zero-width line.
        /// </summary>
        Center = 0,
        /// <summary>
        /// Line is aligned on inside edge of a figure created with an outline.
        /// </summary>
        Inset,
        /// <summary>
        /// Line is aligned on outside edge of a figure created with an outline.
        /// </summary>
        Outset,
        /// <summary>
        /// Line is aligned on left side of theoretical, zero-width line.
        /// </summary>
        Left,
        /// <summary>
        /// Line is aligned on right side of theoretical, zero-width line.
        /// </summary>
        Right,
    }
}
