using System;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Creates action progress handlers.
    /// </summary>
    public static partial class ActionProgressHandlers
    {

        /// <summary>
        /// Creates an action progress handler that reports each step as a
        /// <see cref="ProgressEventArgs"/> (0 - 100) to <paramref name="progressHandler"/>; a handler
        /// that sets <see cref="ProgressEventArgs.Cancel"/> cancels the action.
        /// </summary>
        /// <param name="progressHandler">The progress event handler.</param>
        public static IActionProgressHandler CreateActionProgressHandler(EventHandler<ProgressEventArgs> progressHandler)
        {
            return new EventActionProgressHandler(progressHandler);
        }


        /// <summary>
        /// Action progress handler that raises a progress event.
        /// </summary>
        class EventActionProgressHandler : ActionProgressHandlerBase
        {
            EventHandler<ProgressEventArgs> _progressHandler;

            internal EventActionProgressHandler(EventHandler<ProgressEventArgs> progressHandler)
            {
                _progressHandler = progressHandler;
            }

            protected override bool OnProgress(ActionProgressController actionProgressController, double progressValue, bool canCancel)
            {
                ProgressEventArgs e = new ProgressEventArgs((int)Math.Round(progressValue), canCancel, actionProgressController.ActionDescription);
                _progressHandler(actionProgressController.ActionSource, e);
                return !(canCancel && e.Cancel);
            }
        }

    }
}
