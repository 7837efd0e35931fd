namespace Vintasoft.Imaging.Text
{
    /// <summary>
    /// The base of the engines that search text in text regions.
    /// </summary>
    /// <remarks>
    /// The callers only name the type (the search event data carries the engine that found a region).
    /// </remarks>
    public abstract class TextSearchEngine
    {
    }
}
