namespace Vintasoft.Twain
{
    /// <summary>
    /// Defines an image processing action.
    /// </summary>
    public enum ImageProcessingAction
    {
        /// <summary>
        /// No action is selected.
        /// </summary>
        None,

        /// <summary>
        /// Image deskewing.
        /// </summary>
        Deskew,

        /// <summary>
        /// Image despeckling.
        /// </summary>
        Despeckle,

        /// <summary>
        /// Black borders detection.
        /// </summary>
        BorderDetection,

        /// <summary>
        /// Image blank detection.
        /// </summary>
        ImageIsBlankImage,

        /// <summary>
        /// Image rotation.
        /// </summary>
        Rotation,

        /// <summary>
        /// Image inverting.
        /// </summary>
        Invert,
        
        /// <summary>
        /// Change the image brightness.
        /// </summary>
        ChangeBrightness,

        /// <summary>
        /// Change the image contrast.
        /// </summary>
        ChangeContrast,

        /// <summary>
        /// Crop image.
        /// </summary>
        Crop
    }
}
