namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// The blend modes of the graphics state (ISO 32000-1, 11.3.5).
    /// </summary>
    public enum GraphicsStateBlendMode
    {
        /// <summary>
        /// The source colour replaces the backdrop ("Normal").
        /// </summary>
        Normal,

        /// <summary>
        /// The source and backdrop colours are multiplied ("Multiply").
        /// </summary>
        Multiply,
    }
}
