namespace AnnotationSupport
{
    /// <summary>
    /// Specifies a scale mode.
    /// </summary>
    internal enum ScaleMode
    {
        /// <summary>
        /// Default mode.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Fixed mode.
        /// </summary>
        Fixed = 2,

        /// <summary>
        /// Stretch mode.
        /// </summary>
        Stretch = 5,

        /// <summary>
        /// Fill mode.
        /// </summary>
        Fill = 6
    }
}
