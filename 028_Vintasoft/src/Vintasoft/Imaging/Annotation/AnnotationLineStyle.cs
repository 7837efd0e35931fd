namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the style of AnnotationLine.
    /// </summary>
    public enum AnnotationLineStyle : short
    {
        /// <summary>
        /// A solid line.
        /// </summary>
        Solid,

        /// <summary>
        /// A cloudy line.
        /// </summary>
        Cloud,

        /// <summary>
        /// A triangle line.
        /// </summary>
        Triangle
    }
}
