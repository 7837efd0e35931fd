namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// Specifies how the subsampled colour components of a JPEG image are brought to full size.
    /// </summary>
    public enum JpegSubsamplingInterpolationMode
    {
        /// <summary>Smooth (interpolating) upsampling.</summary>
        Interpolation,
        /// <summary>Each sample is repeated.</summary>
        NearestNeighbor
    }
}
