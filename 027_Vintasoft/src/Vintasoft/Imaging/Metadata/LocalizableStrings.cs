namespace Vintasoft.Imaging.Metadata
{
    /// <summary>
    /// The localizable texts of the metadata nodes. Their texts are not part of the code base, so
    /// each text is empty.
    /// </summary>
    internal static class LocalizableStrings
    {

        /// <summary>
        /// Gets the name of the IFD node of a TIFF page.
        /// </summary>
        internal static string TiffPageProperties
        {
            get { return string.Empty; }
        }

    }
}
