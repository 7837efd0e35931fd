namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available line join styles of graphics state.
    /// </summary>
    public enum GraphicsStateLineJoinStyle : int
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Miter join.
        /// </summary>
        MiterJoin = 0,

        /// <summary>
        /// Round join.
        /// </summary>
        RoundJoin = 1,

        /// <summary>
        /// Bevel join.
        /// </summary>
        BevelJoin = 2,
    }
}
