namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the format of the annotations stored with an image.
    /// </summary>
    public enum AnnotationsFormat
    {
        /// <summary>No annotations.</summary>
        None,
        /// <summary>The annotations format is not supported.</summary>
        Unsupported,
        /// <summary>Vintasoft binary annotations.</summary>
        VintasoftBinary,
        /// <summary>Vintasoft XMP annotations.</summary>
        VintasoftXmp,
        /// <summary>Wang annotations.</summary>
        Wang
    }
}
