namespace Vintasoft.Imaging.Ocr.Tesseract
{
    /// <summary>
    /// Contains resource strings of the library. The texts are hidden;
    /// these members carry none (they are empty strings).
    /// </summary>
    internal static class ResourceStrings
    {
        internal static readonly string DEFAULT_DATAPATH_TO_TRAINEDDATA = string.Empty;
        internal static readonly string TRAINED_DATA_EXTENSION = string.Empty;
        internal static readonly string ERROR_UNABLE_TO_LOAD_TESSERACT_LIBRARY_TEMPLATE = string.Empty;
        internal static readonly string ERROR_FAILED_GET_HANDLE_FOR_TESSERACT_LIBRARY = string.Empty;
        internal static readonly string ERROR_UNABLE_TO_LOAD_TESSERACT_TRAINEDDATAFILE_TEMPLATE = string.Empty;
        internal static readonly string ERROR_LANGUAGE_NOT_SUPPORTED = string.Empty;
        internal static readonly string ERROR_PARAGRAPH_WITHOUT_TEXT_REGION = string.Empty;
        internal static readonly string ERROR_OBJECT_WITHOUT_PARENT = string.Empty;
        internal static readonly string ERROR_SYMBOL_WITHOUT_WORD = string.Empty;
    }
}
