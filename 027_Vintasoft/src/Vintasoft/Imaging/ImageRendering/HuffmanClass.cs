namespace Vintasoft.Imaging.ImageRendering
{
    /// <summary>
    /// How the renderer scales cached fragments (the name is the one its callers use).
    /// </summary>
    internal enum HuffmanClass
    {
        NearestNeighbor,
        Bilinear,
        Bicubic,
        Normal,
        HighQuality
    }
}
