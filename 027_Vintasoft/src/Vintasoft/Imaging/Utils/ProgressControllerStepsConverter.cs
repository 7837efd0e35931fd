using System;
namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Converter of <see cref="ProgressEventArgs.Step"/> property of
    /// <see cref="IProgressController.Progress"/> event.
    /// </summary>
    public static class ProgressControllerStepsConverter
    {
        /// <summary>
        /// Creates an instance of <see cref="System.EventHandler{T}"/>, that
        /// receives <see cref="IProgressController.Progress"/> event of <see cref="IProgressController"/>.
        /// </summary>
        /// <param name="destProgressController">Destination progress controller.</param>
        /// <param name="destStageSource">Destination stage source.</param>
        public static System.EventHandler<ProgressEventArgs> CreateProgressEventHandler(IProgressController destProgressController, object destStageSource)
        {
            // A null destination yields a null handler instead of throwing, so callers can
            // subscribe without checking first.
            if (destProgressController == null)
                return null;

            // The relay holds the destination and the stage source. The returned delegate keeps
            // the relay alive for as long as the delegate is referenced.
            ProgressEventRelay<ProgressEventArgs> helper = new ProgressEventRelay<ProgressEventArgs>(destProgressController, destStageSource);
            return new EventHandler<ProgressEventArgs>(helper.Handler);            
        }

        /// <summary>
        /// Creates an instance of <see cref="System.EventHandler{T}"/>, that
        /// receives <see cref="IProgressController.Progress"/> event of <see cref="IProgressController"/>.
        /// </summary>
        /// <param name="destProgressController">Destination progress controller.</param>
        /// <param name="destStageSource">Destination stage source.</param>
        public static System.EventHandler<T> CreateProgressEventHandler<T>(IProgressController destProgressController, object destStageSource) where T : ProgressEventArgs
        {
            if (destProgressController == null)
                return null;

            ProgressEventRelay<T> helper = new ProgressEventRelay<T>(destProgressController, destStageSource);
            return new EventHandler<T>(helper.Handler);            
        }

        /// <summary>
        /// Creates an instance of <see cref="IProgressController"/>, which
        /// converts Start, Progress, Pause, Resume and Finish methods
        /// of destination progress controller.
        /// </summary>
        /// <param name="destProgressController">Destination progress controller.</param>
        /// <param name="destStageSource">Destination stage source.</param>
        public static IProgressController CreateProgressController(IProgressController destProgressController, object destStageSource)
        {
            // Returns null for a null destination, the same as the handler factories above.
            if (destProgressController == null)
                return null;
            return new ProgressStepsController(destProgressController, destStageSource);
        }
    }
}
