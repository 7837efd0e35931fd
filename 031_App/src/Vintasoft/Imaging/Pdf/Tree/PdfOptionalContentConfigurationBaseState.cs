namespace Vintasoft.Imaging.Pdf.Tree
{
    /// <summary>
    /// Specifies available base states of optional content configuration.
    /// </summary>
    public enum PdfOptionalContentConfigurationBaseState : int
    {
        /// <summary>
        /// On is zero, so an unset base state reads as On rather than Unchanged.
        /// </summary>
        On = 0,
        Off = 1,
        Unchanged = 2,
    }
}
