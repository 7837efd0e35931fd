namespace Vintasoft.Imaging
{
    /// <summary>
    /// Exception texts that the processing commands read; hidden, so each returns an empty string.
    /// </summary>
    internal static partial class ExceptionMessages
    {
        internal static string CannotFindRequiredColorInGray8PixelFormat
        {
            get { return string.Empty; }
        }

        internal static string CannotFindRequiredColorInPixelFormat
        {
            get { return string.Empty; }
        }

        internal static string ColorIsNull
        {
            get { return string.Empty; }
        }

        internal static string ImageColorCannotBeConverted
        {
            get { return string.Empty; }
        }
    }
}
