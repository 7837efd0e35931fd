using ColorConversion;

namespace Vintasoft.Imaging.UI
{
    /// <summary>
    /// A task in the queue of a viewer (<see cref="ViewerTaskQueue"/>); its kind says how the queue merges it.
    /// </summary>
    internal abstract class ViewerTask
    {
        ColorComponent _kind;

        internal ViewerTask(ColorComponent kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// Returns the kind of the task.
        /// </summary>
        internal ColorComponent GetKind()
        {
            return _kind;
        }
    }
}
