namespace Vintasoft.Imaging.VintasoftResources
{
    /// <summary>
    /// The table of the texts of the OCR messages. The texts are hidden;
    /// these members carry none (they return an empty string).
    /// </summary>
    internal static class OcrResources
    {

        internal static string BinaryImageIsRequired
        {
            get { return string.Empty; }
        }

        internal static string RecognitionRegionCoordinatesAreIncorrect
        {
            get { return string.Empty; }
        }

        internal static string RecognitionRegionInfo
        {
            get { return string.Empty; }
        }

        internal static string RegionListIsEmpty
        {
            get { return string.Empty; }
        }

        internal static string SpaceText
        {
            get { return string.Empty; }
        }

        internal static string TextObjectIsNotWordOrSymbol
        {
            get { return string.Empty; }
        }

    }
}
