namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies a standard paper size.
    /// </summary>
    public enum PaperSizeKind
    {
        /// <summary>A4 paper (210 x 297 millimeters).</summary>
        A4
    }
}
