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
        Fill = 6,
        // the WANG block types the code names: a named block for all marks (2), the attributes
        // that start a mark (5), a named block of the current mark (6)
        DefaultBlock = Fixed,
        MarkStart = Stretch,
        MarkBlock = Fill
    }
}
