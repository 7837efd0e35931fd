namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Ids of the GPS tags (names of tags in a GPS directory); none is referred to by id.
    /// </summary>
    public enum GpsTagId : ushort
    {
    }
}
