namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the units of measure of a length.
    /// </summary>
    public enum UnitOfMeasure
    {
        /// <summary>
        /// Inches.
        /// </summary>
        Inches,
        /// <summary>
        /// Centimeters.
        /// </summary>
        Centimeters,
        /// <summary>
        /// Millimeters.
        /// </summary>
        Millimeters,
    }
}
