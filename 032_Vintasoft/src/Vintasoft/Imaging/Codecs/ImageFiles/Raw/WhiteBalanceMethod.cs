namespace Vintasoft.Imaging.Codecs.ImageFiles.Raw
{
    /// <summary>
    /// White balance methods.
    /// </summary>
    public enum WhiteBalanceMethod
    {
        /// <summary>
        /// No white balance.
        /// </summary>
        None,

        /// <summary>
        /// Auto white balance.
        /// </summary>
        Auto,

        /// <summary>
        /// White balance with parameters recorded by camera.
        /// </summary>
        Camera,

        /// <summary>
        /// White balance with user defined parameters.
        /// </summary>
        User
    }
}
