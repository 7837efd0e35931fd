namespace Vintasoft.Imaging
{
    /// <summary>
    /// Specifies how an image is interpolated when it is scaled.
    /// </summary>
    /// <remarks>The callers only cast configured numbers to this type; no member name or value
    /// is given in the code, so the enum has none.</remarks>
    public enum ImageInterpolationMode
    {
    }
}
