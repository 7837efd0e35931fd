namespace Vintasoft.Imaging.Print
{
    /// <summary>
    /// Mosaic and CropToPageSize are separate values, not flags, so only one scale mode applies at
    /// a time.
    /// </summary>
    public enum PrintScaleMode : int
    {
        None = 0,
        BestFit = 1,
        Stretch = 2,
        CropToPageSize = 3,
        Mosaic = 4,
        /// <summary>The whole image at its own size (its pixels at its resolution) on one page; a
        /// subclass's DrawImage may scale the destination rectangle.</summary>
        Zoom,
    }
}
