namespace RawInternal
{
    /// <summary>
    /// Base class of the progress reporters.
    /// </summary>
    internal abstract class ProgressSinkBase
    {
    }
}
