namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Represent a base implementation of <see cref="IProgressController"/>.
    /// </summary>
    public abstract class ProgressControllerBase : IProgressController
    {
        #region Fields

        /// <summary>
        /// Minimum progress bar value (for merge stage).
        /// </summary>
        private double _mergeMinProgressValue;
        /// <summary>
        /// Maximum progress bar value (for merge stage).
        /// </summary>
        private double _mergeMaxProgressValue;
        /// <summary>
        /// An interval between stage progress updates.
        /// </summary>
        private double _mergeProgressUpdateInterval;

        /// <summary>
        /// Minimum progress bar value (for partition stage).
        /// </summary>
        private double _partitionMinProgressValue;
        /// <summary>
        /// Maximum progress bar value (for partition stage).
        /// </summary>
        private double _partitionMaxProgressValue;
        /// <summary>
        /// An interval between step progress updates.
        /// </summary>
        private double _partitionProgressUpdateInterval;

        /// <summary>
        /// Number of stages.
        /// </summary>
        private int _stageCount;
        /// <summary>
        /// Number of steps.
        /// </summary>
        private int _stepCount;
        /// <summary>
        /// Number of current step.
        /// </summary>
        private int _currentStepNumber;

        /// <summary>
        /// Stage progress at the beginning of the last started stage.
        /// </summary>
        private double _lastStageStartProgress;
        /// <summary>
        /// Stage progress, which is expected to be reported at the beginning of the next step.
        /// </summary>
        private double _inputStageProgress;
        /// <summary>
        /// Last reported stage progress.
        /// </summary>
        private double _reportedStageProgress;
        /// <summary>
        /// Step progress, which is expected to be reported at the beginning of the next step.
        /// </summary>
        private double _inputStepProgress;
        /// <summary>
        /// Last reported step progress.
        /// </summary>
        private double _reportedStepProgress;

        /// <summary>
        /// Last stage progress source.
        /// </summary>
        private object _lastStageProgressSource;

        /// <summary>
        /// Stage weight of last processed stage.
        /// </summary>
        private double _lastStageWeith;
        /// <summary>
        /// Indicates that the operation is canceled.
        /// </summary>
        private bool _isCanceled;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressControllerBase"/> class.
        /// </summary>
        protected ProgressControllerBase() :
            this(0f, 100f, 1f, 0f, 100f, 1f)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressControllerBase"/> class.
        /// </summary>
        /// <param name="mergeMinProgressValue">Minimum progress bar value (for merge stage).</param>
        /// <param name="mergeMaxProgressValue">Maximum progress bar value (for merge stage).</param>
        /// <param name="mergeProgressUpdateInterval">An interval between stage progress updates.</param>
        /// <param name="partitionMinProgressValue">Minimum progress bar value (for partition stage).</param>
        /// <param name="partitionMaxProgressValue">Maximum progress bar value (for partition stage).</param>
        /// <param name="partitionProgressUpdateInterval">An interval between step progress updates.</param>
        protected ProgressControllerBase(double mergeMinProgressValue, double mergeMaxProgressValue, double mergeProgressUpdateInterval, double partitionMinProgressValue, double partitionMaxProgressValue, double partitionProgressUpdateInterval)
        {
            _mergeMinProgressValue = mergeMinProgressValue;
            _mergeMaxProgressValue = mergeMaxProgressValue;
            _mergeProgressUpdateInterval = mergeProgressUpdateInterval;

            _partitionMinProgressValue = partitionMinProgressValue;
            _partitionMaxProgressValue = partitionMaxProgressValue;
            _partitionProgressUpdateInterval = partitionProgressUpdateInterval;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the operation is canceled.
        /// </summary>
        /// <value>
        /// True - operation is canceled.
        /// </value>
        public bool IsCanceled
        {
            get
            {
                return _isCanceled;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Starts the progress.
        /// </summary>
        /// <param name="stageCount">The stage count.</param>
        public virtual void Start(int stageCount)
        {
            _stageCount = stageCount;

            _inputStageProgress = _mergeMinProgressValue;
            // Moving the start one interval below the minimum makes the first stage's progress far
            // enough from the reported value to be reported.
            _lastStageStartProgress = _inputStageProgress - _mergeProgressUpdateInterval;
            _reportedStageProgress = _lastStageStartProgress;

            _isCanceled = false;
        }

        /// <summary>
        /// The next stage is started.
        /// </summary>
        /// <param name="stageSource">The stage source.</param>
        /// <param name="canCancel">True - stage can be be canceled.</param>
        /// <returns>If true, operation can be continued, otherwise - operation should be canceled.</returns>
        public bool NextStage(object stageSource, bool canCancel)
        {
            return NextStage(stageSource, 1, canCancel);
        }

        /// <summary>
        /// The next stage is started.
        /// </summary>
        /// <param name="stageSource">The stage source.</param>
        /// <param name="stageWeight">The stage weight.</param>
        /// <param name="canCancel">True - stage can be be canceled.</param>
        /// <returns>If true, operation can be continued, otherwise - operation should be canceled.</returns>
        public virtual bool NextStage(object stageSource, double stageWeight, bool canCancel)
        {
            _lastStageProgressSource = stageSource;
            _lastStageWeith = stageWeight;

            // the stage progress, which is expected to be reported lattter
            double stageProgress = _inputStageProgress;
            // The end of this stage is its weight times the share of one stage, e.g. weight 1 of 4
            // stages on 0..100 adds 25.
            _inputStageProgress = _inputStageProgress + stageWeight * (_mergeMaxProgressValue - _mergeMinProgressValue) / _stageCount;
            // The stage reports its start value, not its end; the end is kept as the input for the
            // next stage.
            _lastStageStartProgress = stageProgress;

            // Once canceled, a cancelable stage stops before anything is reported.
            if (canCancel && _isCanceled)
                return false;
            // A report is made only when the stage end is at least one interval past the last
            // report, which throttles updates.
            if (_inputStageProgress - _reportedStageProgress >= _mergeProgressUpdateInterval)
            {
                _reportedStageProgress = stageProgress;
                if (!OnStageProgress(stageSource, ref _reportedStageProgress, canCancel))
                {
                    _isCanceled = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The start of steps of current stage.
        /// </summary>
        /// <param name="stepCount">The step count.</param>
        public virtual void StartSteps(int stepCount)
        {
            _inputStepProgress = _partitionMinProgressValue;
            _reportedStepProgress = _inputStepProgress - _partitionProgressUpdateInterval;
            _stepCount = stepCount;
            _currentStepNumber = 0;
        }

        /// <summary>
        /// The next step of current stage.
        /// </summary>
        /// <param name="stepSource">The step source.</param>
        /// <param name="canCancel">True - step can be canceled.</param>
        /// <returns>If true, operation can be continued, otherwise - operation should be canceled.</returns>
        public virtual bool NextStep(object stepSource, bool canCancel)
        {
            bool isStageProgressReported = true;

            // calculate the aproximated value of stage progress for point between two steps
            if (_currentStepNumber > 0 && _currentStepNumber < _stepCount)
            {
                // This is the span of the current stage, i.e. its weight times the share of one
                // stage.
                double stageProgress = _lastStageWeith * (_mergeMaxProgressValue - _mergeMinProgressValue) / _stageCount;
                // Example: a stage spanning 25..50 at step 2 of 4 gives 50 - 25 * (1 - 0.5) =
                // 37.5.
                double progress = _inputStageProgress - stageProgress * (1.0 - _currentStepNumber / (double)_stepCount);

                // The interpolated value has to be an interval past the last report and an
                // interval before the stage end, so it never clashes with the stage end that is
                // reported next.
                if (progress - _reportedStageProgress >= _mergeProgressUpdateInterval && _inputStageProgress - progress >= _mergeProgressUpdateInterval)
                {
                    _reportedStageProgress = progress;
                    if (canCancel && _isCanceled)
                        isStageProgressReported = false;
                    else
                        isStageProgressReported = OnStageProgress(_lastStageProgressSource, ref _reportedStageProgress, canCancel);
                }
            }

            // A stage refusal marks the operation canceled only when the caller allows
            // cancellation.
            if (!isStageProgressReported)
            {
                if (canCancel)
                    _isCanceled = true;
            }

            _currentStepNumber++;

            double stepProgress = _inputStepProgress;
            // Each step adds an equal share of the step range, e.g. 4 steps on 0..100 add 25 each.
            _inputStepProgress = _inputStepProgress + (_partitionMaxProgressValue - _partitionMinProgressValue) / _stepCount;

            // if step progress should be reported
            if (_inputStepProgress - _reportedStepProgress >= _partitionProgressUpdateInterval)
            {
                _reportedStepProgress = stepProgress;
                if (canCancel && _isCanceled)
                    isStageProgressReported = false;
                else
                    isStageProgressReported &= OnStepProgress(stepSource, ref _reportedStepProgress, canCancel);
            }

            if (!isStageProgressReported)
            {
                if (canCancel)
                    _isCanceled = true;
            }

            return isStageProgressReported;
        }

        /// <summary>
        /// The end of steps of current stage.
        /// </summary>
        /// <param name="source">The progress source.</param>
        public virtual void FinishSteps(object source)
        {
            // After cancellation the final 100 % step report is skipped.
            if (!_isCanceled)
            {
                double progress = _partitionMaxProgressValue;
                OnStepProgress(source, ref progress, false);
            }
        }

        /// <summary>
        /// The progress is finished.
        /// </summary>
        /// <param name="source">The progress source.</param>
        public virtual void Finish(object source)
        {
            // The maximum is reported only when it has not been reported already and nothing was
            // canceled.
            if (!_isCanceled && _reportedStageProgress != _mergeMaxProgressValue)
            {
                // The maximum field is passed by ref, so an override that rounds the value changes
                // the stored maximum.
                OnStageProgress(source, ref _mergeMaxProgressValue, false);
            }
        }

        /// <summary>
        /// The stage progress.
        /// </summary>
        /// <param name="stageSource">The stage source.</param>
        /// <param name="progessValue">The progress value.</param>
        /// <param name="canCancel">True - stage can be canceled.</param>
        /// <returns>True - stage cancellation is not requested.</returns>
        protected abstract bool OnStageProgress(object stageSource, ref double progessValue, bool canCancel);

        /// <summary>
        /// The step progress.
        /// </summary>
        /// <param name="stepSource">The step source.</param>
        /// <param name="progessValue">The progress value.</param>
        /// <param name="canCancel">True - step can be canceled.</param>
        /// <returns>True - step cancellation is not requested.</returns>
        protected abstract bool OnStepProgress(object stepSource, ref double progessValue, bool canCancel);

        #endregion
    }
}
