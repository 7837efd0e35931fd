namespace Vintasoft.Twain
{
    /// <summary>
    /// Image orientation.
    /// </summary>
    /// <remarks>
    /// Orientation of a camera relative to the scene in a digital camera.
    /// </remarks>
    public enum Orientation
        : int
    {
        /// <summary>
        /// Row 0 at top, column 0 at left.
        /// </summary>
        Portrait = 0,
        
        /// <summary>
        /// Row 0 at right, column 0 at top.
        /// </summary>
        Rotation90 = 1,

        /// <summary>
        /// Row 0 at bottom, column 0 at right.
        /// </summary>
        Rotation180 = 2,

        /// <summary>
        /// Row 0 at left, column 0 at bottom.
        /// </summary>
        Landscape = 3,

        /// <summary>
        /// Automatically sense whether camera is in landscape, portrait, square orientation.
        /// </summary>
        Auto = 4,

        /// <summary>
        /// Automatically sense whether camera is in landscape, portrait, square orientation.
        /// </summary>
        AutoText = 5,

        /// <summary>
        /// Automatically sense whether camera is in landscape, portrait, square orientation.
        /// </summary>
        AutoPicture = 6,
    }
}
