namespace Vintasoft.Twain
{
    /// <summary>
    /// Values of parameter that controls automatic sizing after the "Crop" operation.
    /// </summary>
    public enum AutoSize : int
    {
        /// <summary>
        /// AutoSize is disabled. If ScanNextPage is <b>true</b> the frame is left at the current value after the scan step completes.
        /// </summary>
        None = 0,

        /// <summary>
        /// Turns AutoSize on. DS sizes the image with respect to both the corner of the document and any scan areas specified by software.
        /// </summary>
        Auto = 1,

        /// <summary>
        /// Also turns AutoSize on. Here, DS ignores scan areas specified by means of the <see cref="Twain.CapabilityType.ImageFrame"/>; instead, it sizes the image based solely upon the corner of the document. 
        /// This is the same behavior that the ICAP_AUTOSIZE controls implement.
        /// </summary>
        Current = 2,
    }
}
