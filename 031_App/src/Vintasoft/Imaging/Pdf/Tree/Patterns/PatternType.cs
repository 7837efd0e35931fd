namespace Vintasoft.Imaging.Pdf.Tree.Patterns
{
    /// <summary>
    /// Specifies available types of pattern.
    /// </summary>
    public enum PatternType : int
    {
        /// <summary>
        /// Undefined is zero; Tiling and Shading are 1 and 2.
        /// </summary>
        Undefined = 0,
        Tiling = 1,
        Shading = 2,
    }
}
