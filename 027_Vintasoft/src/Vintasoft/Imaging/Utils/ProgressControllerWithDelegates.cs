using System;

namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// The controller, which uses delegates for calculating of progress.
    /// </summary>
    public class ProgressControllerWithDelegates : ProgressControllerBase
    {
        #region Fields
        
        private EventHandler<ProgressEventArgs> _stageProgressEventHandler;
        private EventHandler<ProgressEventArgs> _stepProgressEventHandler;

        private int _lastStageProgessValue;
        private int _lastStepProgessValue;
        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressControllerWithDelegates"/> class.
        /// </summary>
        /// <param name="stageProgressEventHandler">The event handler, which is used to calculate the stage progress.</param>
        /// <param name="stepProgressEventHandler">The event handler, which is used to calculate the step progress.</param>
        public ProgressControllerWithDelegates(EventHandler<ProgressEventArgs> stageProgressEventHandler, EventHandler<ProgressEventArgs> stepProgressEventHandler)
        {
            _stageProgressEventHandler = stageProgressEventHandler;
            _stepProgressEventHandler = stepProgressEventHandler;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Starts the progress.
        /// </summary>
        /// <param name="stageCount">The stage count.</param>
        public override void Start(int stageCount)
        {
            // Starting at -1 makes sure the first rounded value, which can be 0, always differs
            // from the last one and is reported.
            _lastStageProgessValue = -1;
            _lastStepProgessValue = -1;
            base.Start(stageCount);
        }

        /// <summary>
        /// The stage progress.
        /// </summary>
        /// <param name="stageSource">The stage source.</param>
        /// <param name="progessValue">The progress value.</param>
        /// <param name="canCancel">True - stage can be canceled.</param>
        /// <returns>True - stage cancellation is not requested.</returns>
        protected override bool OnStageProgress(object stageSource, ref double progessValue, bool canCancel)
        {
            if (_stageProgressEventHandler != null)
            {
                // The value is rounded in place, so the caller's stored progress becomes the whole
                // number that was reported.
                progessValue = (int)Math.Round(progessValue);
                int newValueInt = (int)progessValue;

                // Repeated whole numbers are dropped, so the handler sees each percent only once,
                // e.g. 12.4 and 12.3 both round to 12 and fire once.
                if (newValueInt != _lastStageProgessValue)
                {
                    _lastStageProgessValue = newValueInt;
                    ProgressEventArgs progressEvent = new ProgressEventArgs(newValueInt, canCancel);
                    _stageProgressEventHandler(stageSource, progressEvent);
                    // Cancellation is honoured only when the caller allows it; otherwise the
                    // handler's Cancel flag is ignored.
                    if (canCancel)
                        return !progressEvent.Cancel;
                }
                else
                {
                    _lastStageProgessValue = newValueInt;
                }
            }
            // Without a handler, or for a repeated value, the stage always continues.
            return true;
        }

        /// <summary>
        /// The step progress.
        /// </summary>
        /// <param name="stepSource">The step source.</param>
        /// <param name="progessValue">The progress value.</param>
        /// <param name="canCancel">True - step can be canceled.</param>
        /// <returns>True - step cancellation is not requested.</returns>
        protected override bool OnStepProgress(object stepSource, ref double progessValue, bool canCancel)
        {
            if (_stepProgressEventHandler != null)
            {
                // As for stages, the step value is rounded in place and duplicates are not
                // reported again.
                progessValue = (int)Math.Round(progessValue);
                int newValueInt = (int)progessValue;

                if (newValueInt != _lastStepProgessValue)
                {
                    _lastStepProgessValue = newValueInt;
                    ProgressEventArgs progressEvent = new ProgressEventArgs(newValueInt, canCancel);
                    _stepProgressEventHandler(stepSource, progressEvent);
                    if (canCancel)
                        return !progressEvent.Cancel;
                }
                else
                {
                    _lastStepProgessValue = newValueInt;
                }
            }
            // Without a handler, or for a repeated value, the step always continues.
            return true;
        }

        #endregion

    }
}
