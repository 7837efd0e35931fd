namespace Vintasoft.Twain.ImageProcessing
{
    /// <summary>
    /// Processing action applied to an acquired image.
    /// </summary>
    public enum AcquiredImageProcessingAction
    {
        BorderDetection,
        ChangeBrightness,
        ChangeContrast,
        Crop,
        Deskew,
        Despeckle,
        ImageIsBlankImage,
        Invert,
        ResizeCanvas,
        Rotation
    }
}
