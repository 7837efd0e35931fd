namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Receives progress events (0..100 percent) and reports them as the steps (one per percent)
    /// of one stage of a destination progress controller.
    /// </summary>
    internal class ProgressEventRelay<T> where T : ProgressEventArgs
    {
        IProgressController _destProgressController;

        object _destStageSource;

        int _reportedProgress = -1;

        internal ProgressEventRelay(IProgressController destProgressController, object destStageSource)
        {
            _destProgressController = destProgressController;
            _destStageSource = destStageSource;
        }

        /// <summary>
        /// Handles a progress event; a cancelation of the destination cancels the event.
        /// </summary>
        internal void Handler(object sender, T e)
        {
            if (_reportedProgress < 0 || e.Progress < _reportedProgress)
            {
                _destProgressController.StartSteps(100);
                _reportedProgress = 0;
            }
            while (_reportedProgress < e.Progress && _reportedProgress < 100)
            {
                _reportedProgress++;
                if (!_destProgressController.NextStep(_destStageSource, e.CanCancel))
                {
                    e.Cancel = true;
                    return;
                }
            }
            if (e.Progress >= 100)
                _destProgressController.FinishSteps(_destStageSource);
        }
    }
}
