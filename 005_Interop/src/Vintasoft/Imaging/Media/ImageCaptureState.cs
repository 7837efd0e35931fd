namespace Vintasoft.Imaging.Media
{
    /// <summary>
    /// Specifies available states of an image capture device.
    /// </summary>
    public enum ImageCaptureState
    {
        /// <summary>
        /// The device does not capture.
        /// </summary>
        Stopped,

        /// <summary>
        /// The device captures.
        /// </summary>
        Started,

        /// <summary>
        /// The last start of the device failed.
        /// </summary>
        Failed
    }
}
