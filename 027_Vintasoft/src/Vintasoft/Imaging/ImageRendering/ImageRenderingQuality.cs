namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// Specifies the quality of image rendering.
    /// </summary>
    public enum ImageRenderingQuality
    {
        /// <summary>Low.</summary>
        Low,
        /// <summary>Normal.</summary>
        Normal,
        /// <summary>High.</summary>
        High
    }
}
