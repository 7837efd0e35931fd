namespace AnnotationSupport
{
    /// <summary>
    /// Specifies whether a result is enabled.
    /// </summary>
    internal enum ResultKind : byte
    {
        /// <summary>
        /// Disabled.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Enabled.
        /// </summary>
        Enabled = 1
    }
}
