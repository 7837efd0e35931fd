namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Specifies the mode of annotation editing.
    /// </summary>
    public enum GripMode
    {
        /// <summary>
        /// The control points are rectangles.
        /// </summary>
        Rectangular,
        /// <summary>
        /// The control points are circle points.
        /// </summary>
        Points,
        /// <summary>
        /// The control points are rectangles and circle points.
        /// </summary>
        RectangularAndPoints
    }
}
