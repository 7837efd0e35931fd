namespace Vintasoft.Imaging.Codecs.ImageFiles.Tiff
{
    /// <summary>
    /// Ids of the interoperability tags (names of tags in an interoperability directory); none is
    /// referred to by id.
    /// </summary>
    public enum InteroperabilityTagId : ushort
    {
    }
}
