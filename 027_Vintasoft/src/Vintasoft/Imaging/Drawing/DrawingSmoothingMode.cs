namespace Vintasoft.Imaging.Drawing
{
    /// <summary>
    /// Specifies whether lines, curves and the edges of filled areas are smoothed when drawn.
    /// </summary>
    /// <remarks>The callers only cast configured numbers to this type; no member name or value
    /// is given in the code, so the enum has none.</remarks>
    public enum DrawingSmoothingMode
    {
    }
}
