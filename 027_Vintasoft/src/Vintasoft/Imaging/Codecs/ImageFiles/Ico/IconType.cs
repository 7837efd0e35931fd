namespace Vintasoft.Imaging.Codecs.ImageFiles.Ico
{
    /// <summary>
    /// Specifies the type of an icon file.
    /// </summary>
    public enum IconType
    {
        /// <summary>Icon.</summary>
        Icon,
        /// <summary>Cursor.</summary>
        Cursor
    }
}
