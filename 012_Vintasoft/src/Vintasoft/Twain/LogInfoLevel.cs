namespace Vintasoft.Twain
{
    /// <summary>
    /// Specifies the information level for logging TWAIN information.
    /// </summary>
    public enum LogInfoLevel
    {
        /// <summary>
        /// Standard information.
        /// </summary>
        Standard,

        /// <summary>
        /// Detailed information.
        /// </summary>
        Extended
    }
}
