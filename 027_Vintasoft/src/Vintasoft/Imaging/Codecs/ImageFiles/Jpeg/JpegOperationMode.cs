namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// Specifies the operation mode of a JPEG image.
    /// </summary>
    public enum JpegOperationMode
    {
        /// <summary>SequentialBaseline.</summary>
        SequentialBaseline,
        /// <summary>SequentialExtended.</summary>
        SequentialExtended,
        /// <summary>Progressive.</summary>
        Progressive
    }
}
