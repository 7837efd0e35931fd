namespace Vintasoft.Imaging.Annotation
{
    /// <summary>
    /// Defines the contract which must be implemented by the class which represents a ruler.
    /// </summary>
    public interface IRuler
    {
        /// <summary>
        /// Gets the length of a ruler.
        /// </summary>
        float Length { get; }

        /// <summary>
        /// Gets or sets a unit of measure of ruler.
        /// </summary>
        UnitOfMeasure UnitOfMeasure { get; set; }

        /// <summary>
        /// Gets or sets a format string that used to format a number, which represents a length value in current UnitOfMeasure.
        /// </summary>
        string FormatString { get; set; }

        /// <summary>
        /// Gets or sets a calibration value, in length units.
        /// </summary>
        float Calibration { get; set; }

        /// <summary>
        /// Returns length of ruler, in pixels.
        /// </summary>
        /// <param name="resolution">Resolution to consider when converting between document and display units.</param>
        /// <returns>The length of ruler, in pixels.</returns>
        float GetLengthInPixels(Resolution resolution);
    }
}
