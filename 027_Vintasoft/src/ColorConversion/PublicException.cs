namespace ColorConversion
{
    /// <summary>
    /// The table of the texts of the public exceptions of the encoders. The texts are hidden;
    /// these members carry none (they return an empty string).
    /// </summary>
    internal static partial class PublicException
    {

        internal static string GetImageIsNull()
        {
            return string.Empty;
        }

        internal static string GetImageSourceFilenameIsNull()
        {
            return string.Empty;
        }

        internal static string GetImageSourceStreamIsNull()
        {
            return string.Empty;
        }

    }
}
