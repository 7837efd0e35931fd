namespace Vintasoft.Imaging
{
    /// <summary>
    /// The table of the texts of the messages of the JPEG codec and metadata. The texts are hidden;
    /// these members carry none (they return an empty string).
    /// </summary>
    internal static class StringResources
    {

        /// <summary>
        /// Every member returns string.Empty. A message built from any of them holds only the parts
        /// the caller adds, such as values appended to ValueMustBeIn or ValueMustBeInRangeFrom0To.
        /// </summary>
        internal static string AlreadyAddedToMetadata
        {
            get { return string.Empty; }
        }

        internal static string IImageRectRasterGridDecoderNotSupported
        {
            get { return string.Empty; }
        }

        internal static string InvalidOperationOfGettingROI
        {
            get { return string.Empty; }
        }

        internal static string InvalidValueOfFirstRowIndex
        {
            get { return string.Empty; }
        }

        internal static string InvalidValueOfRectangleScale
        {
            get { return string.Empty; }
        }

        internal static string InvalidValueOfRowCount
        {
            get { return string.Empty; }
        }

        internal static string ProgressiveJpegsNotSupported
        {
            get { return string.Empty; }
        }

        internal static string RowCountMustBeMultipleOfMCUHeight
        {
            get { return string.Empty; }
        }

        internal static string ValueMustBeIn
        {
            get { return string.Empty; }
        }

        internal static string ValueMustBeInRangeFrom0To
        {
            get { return string.Empty; }
        }

        internal static string ValueMustBeMultipleOfMCUHeight
        {
            get { return string.Empty; }
        }

        internal static string ValueMustBeMultipleOfORLessThanOrEqualToForTheGivenImageGridRectangle
        {
            get { return string.Empty; }
        }

        internal static string ValueShouldBeEqualTo1Or8
        {
            get { return string.Empty; }
        }

    }
}
