namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// The table of the texts of the image processing commands. The texts are hidden; these
    /// members carry none (they return an empty string).
    /// </summary>
    internal static partial class ImagingGlobalization
    {

        internal static string CompositeCommand_EmptyName
        {
            get { return string.Empty; }
        }

        internal static string CompositeCommand_NoSuportedImagePixelFormats
        {
            get { return string.Empty; }
        }

        internal static string ImageProcessingCommand_ParameterIsNull
        {
            get { return string.Empty; }
        }

        internal static string ImageProcessingCommand_ParameterShouldBeEvenNumber
        {
            get { return string.Empty; }
        }

        internal static string ImageProcessingCommand_ParameterShouldBeGreaterThanZero
        {
            get { return string.Empty; }
        }

        internal static string ImageProcessingCommand_UnsupportedIndexedPixelFormat
        {
            get { return string.Empty; }
        }

        internal static string ImageProcessingCommand_UnsupportedPixelFormat
        {
            get { return string.Empty; }
        }

    }
}
