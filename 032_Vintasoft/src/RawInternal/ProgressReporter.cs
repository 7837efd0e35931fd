/*
 * Keeps the progress controller and the sender object given to its constructor in fields,
 * alongside a stage counter, for its ProgressSinkBase-derived progress reporting.
 */
using Vintasoft.Imaging.Utils;

namespace RawInternal
{
    /// <summary>
    /// Reports the progress to a progress controller.
    /// </summary>
    internal class ProgressReporter : ProgressSinkBase
    {
        private IProgressController controller;
        private object sender;
        private int stage;

        internal ProgressReporter(IProgressController controller, object sender)
        {
            this.controller = controller;
            this.sender = sender;
        }
    }
}
