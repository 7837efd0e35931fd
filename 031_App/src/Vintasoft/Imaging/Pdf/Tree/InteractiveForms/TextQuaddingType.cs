namespace Vintasoft.Imaging.Pdf.Tree.InteractiveForms
{
    /// <summary>
    /// Specifies available types of text quadding.
    /// </summary>
    public enum TextQuaddingType : int
    {
        /// <summary>
        /// Default is -1, kept apart from LeftJustified (zero), so an unset quadding can be told
        /// from an explicit left alignment.
        /// </summary>
        Default = -1,
        LeftJustified = 0,
        Centered = 1,
        RightJustified = 2,
    }
}
