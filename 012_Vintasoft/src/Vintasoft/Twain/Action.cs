using System;

namespace Vintasoft.Twain
{
    /// <summary>
    /// Contains the list of the available actions.
    /// </summary>
    public enum Action : int
    {
        /// <summary>
        /// Remove the isolated speckles.
        /// </summary>
        Despecle,

        /// <summary>
        /// To adjust the attitude of text to a horizontal position.
        /// </summary>
        Deskew,

        /// <summary>
        /// Turn the image  90 degrees clockwise.
        /// </summary>
        Rotation,

        /// <summary>
        /// Delete scanning noise and return the true size.
        /// </summary>
        BorderDetection,

        /// <summary>
        /// Image scanning.
        /// </summary>
        ImageScan,

        /// <summary>
        /// Saving the image in the file.
        /// </summary>
        ImageSaving,
    };
}
