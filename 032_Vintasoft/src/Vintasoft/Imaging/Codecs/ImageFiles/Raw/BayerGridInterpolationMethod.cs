namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
    /// <summary>
    /// Interpolation methods of Bayer grid.
    /// </summary>
    public enum BayerGridInterpolationMethod
    {
        /// <summary>
        /// No interpolation.
        /// </summary>
        None,

        /// <summary>
        /// Bilinear interpolation.
        /// </summary>
        Bilinear,

        /// <summary>
        /// Variable Number of Gradients interpolation.
        /// </summary>
        Vng,

        /// <summary>
        /// Adaptive Homogeneity-Directed interpolation.
        /// </summary>
        Ahd
    }
}
