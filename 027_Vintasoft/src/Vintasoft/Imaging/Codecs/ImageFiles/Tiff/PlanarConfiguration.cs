namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Values of the PlanarConfiguration tag.
    /// </summary>
    public enum PlanarConfiguration
    {
        Chunky = 1,
        Planar = 2
    }
}
