namespace Vintasoft.Imaging.Codecs.ImageFiles.Gif
{
    /// <summary>
    /// Specifies which palette a new GIF page uses.
    /// </summary>
    public enum CreatePageMethod
    {
        /// <summary>UseOnlyGlobalPalette.</summary>
        UseOnlyGlobalPalette,
        /// <summary>UseGlobalOrLocalPalette.</summary>
        UseGlobalOrLocalPalette
    }
}
