/*
 * Declares ErrorReason inside the nested namespace BarcodeOCR.Contracts.Models.Renaming; None is
 * listed first, so it has the value 0, which default(ErrorReason) also yields.
 */
namespace BarcodeOCR.Contracts.Models
{
    namespace Renaming
    {
        public enum ErrorReason
        {
            None,
            NoBarcode,
            Duplicate,
            NameError,
            InvalidFile,
            CorruptedFile,
            Unknown,
            NoTextFoundOnPage,
            BarcodeOcrFileMissing,
            BarcodeOcrDuplicateTarget,
            BarcodeOcrFileLocked,
            BarcodeOcrInvalidFileType,
            BarcodeOcrTextContainsInvalidFileNameChars
        }
    }
}
