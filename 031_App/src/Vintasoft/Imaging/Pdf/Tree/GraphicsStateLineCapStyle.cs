namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available line cap styles of graphics state.
    /// </summary>
    public enum GraphicsStateLineCapStyle : int
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Butt cap.
        /// </summary>
        ButtCap = 0,

        /// <summary>
        /// Round cap.
        /// </summary>
        RoundCap = 1,

        /// <summary>
        /// Projecting square cap.
        /// </summary>
        ProjectingSquareCap = 2,
    }
}
