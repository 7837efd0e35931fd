using System;

namespace Vintasoft.Imaging.Utils
{
    public static partial class ActionProgressHandlers
    {

        /// <summary>
        /// Creates a progress event handler for a nested action: the nested action is canceled
        /// (where it can be) once <paramref name="actionProgressController"/> is canceled.
        /// </summary>
        /// <param name="actionProgressController">The controller of the enclosing action.</param>
        public static EventHandler<T> CreateProgressEventHandler<T>(IActionProgressController actionProgressController)
            where T : ProgressEventArgs
        {
            return delegate (object sender, T e)
            {
                if (e.CanCancel && actionProgressController.IsCanceled)
                    e.Cancel = true;
            };
        }

        /// <summary>
        /// Creates a handler of <see cref="ProgressEventArgs"/> progress events that cancels the
        /// action when the controller is canceled.
        /// </summary>
        public static EventHandler<ProgressEventArgs> CreateProgressEventHandler(IActionProgressController actionProgressController)
        {
            return CreateProgressEventHandler<ProgressEventArgs>(actionProgressController);
        }

    }
}
