namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies the format of the annotations stored with an image.
    /// </summary>
    /// <remarks>The callers combine and test the members as flags of a format mask, so each
    /// member is its own bit (the first three keep their former values).</remarks>
    [System.Flags]
    public enum AnnotationsFormat
    {
        /// <summary>No annotations.</summary>
        None = 0,
        /// <summary>The annotations format is not supported.</summary>
        Unsupported = 1,
        /// <summary>Vintasoft binary annotations.</summary>
        VintasoftBinary = 2,
        /// <summary>Vintasoft XMP annotations.</summary>
        VintasoftXmp = 4,
        /// <summary>Wang annotations.</summary>
        Wang = 8,
        /// <summary>The annotations format is not known (the name the annotation part uses).</summary>
        Unknown = Unsupported,
        /// <summary>Vintasoft binary annotations of a TIFF file (the name the annotation part uses).</summary>
        VintasoftTiffBinary = VintasoftBinary,
        /// <summary>Vintasoft XMP annotations of a TIFF file (the name the annotation part uses).</summary>
        VintasoftTiffXmp = VintasoftXmp
    }
}
