namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// The marks of the original file that an XFDF export writes in its "ltrst" element. Nothing
    /// in this library records them, so they are null and the element is written empty.
    /// </summary>
    internal class PdfXfaData
    {
        string _originalLatestPdfEndPointsBottomRight;

        string _originalLatestPdfEndPointsBottomRightHexString;

        /// <summary>
        /// Gets the end mark of the original file (stmBufEOFStr), or null.
        /// </summary>
        internal string OriginalLatestPdfEndPointsBottomRight
        {
            get { return _originalLatestPdfEndPointsBottomRight; }
        }

        /// <summary>
        /// Gets the offset of the end mark as a hexadecimal string (stmBufOff-1), or null.
        /// </summary>
        internal string OriginalLatestPdfEndPointsBottomRightHexString
        {
            get { return _originalLatestPdfEndPointsBottomRightHexString; }
        }
    }
}
