namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Values of the ExtraSamples tag.
    /// </summary>
    public enum ExtraSamples
    {
        Unspecified = 0,
        UnassociatedAlpha = 2
    }
}
