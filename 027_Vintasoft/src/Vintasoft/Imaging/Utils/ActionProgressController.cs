namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Counts the steps of an action and reports them to an action progress handler.
    /// </summary>
    public class ActionProgressController : IActionProgressController
    {

        #region Fields

        IActionProgressHandler _handler;

        string _actionDescription;

        object _actionSource;

        int _stepCount;

        double _currentStep;

        bool _isCanceled;

        bool _isFinished;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionProgressController"/> class.
        /// </summary>
        /// <param name="handler">The handler that receives the progress, or null.</param>
        public ActionProgressController(IActionProgressHandler handler)
        {
            _handler = handler;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the action is canceled.
        /// </summary>
        public bool IsCanceled
        {
            get { return _isCanceled; }
        }

        /// <summary>
        /// Gets a value indicating whether the action is finished.
        /// </summary>
        public bool IsFinished
        {
            get { return _isFinished; }
        }

        /// <summary>
        /// Gets the number of steps of the action.
        /// </summary>
        public int StepCount
        {
            get { return _stepCount; }
        }

        /// <summary>
        /// Gets the description of the action.
        /// </summary>
        public string ActionDescription
        {
            get { return _actionDescription; }
        }

        /// <summary>
        /// Gets the object the action works on.
        /// </summary>
        public object ActionSource
        {
            get { return _actionSource; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Starts the action.
        /// </summary>
        public void Start(string actionDescription, int stepCount, object actionSource)
        {
            _actionDescription = actionDescription;
            Start(stepCount, actionSource);
        }

        /// <summary>
        /// Starts the action.
        /// </summary>
        public void Start(int stepCount, object actionSource)
        {
            _stepCount = stepCount;
            _actionSource = actionSource;
            _currentStep = 0;
            _isCanceled = false;
            _isFinished = false;
            if (_handler != null)
                _handler.Reset();
        }

        /// <summary>
        /// Moves to the next step.
        /// </summary>
        /// <returns><b>False</b> if the action is canceled.</returns>
        public bool Next(double stepWeight, bool canCancel)
        {
            _currentStep += stepWeight;
            if (_handler != null && !_handler.OnActionStep(this, _currentStep, canCancel) && canCancel)
                _isCanceled = true;
            return !_isCanceled;
        }

        /// <summary>
        /// Moves to the next step.
        /// </summary>
        /// <returns><b>False</b> if the action is canceled.</returns>
        public bool Next(bool canCancel)
        {
            return Next(1.0, canCancel);
        }

        /// <summary>
        /// Finishes the action.
        /// </summary>
        public void Finish()
        {
            if (_isFinished)
                return;
            _isFinished = true;
            if (_handler != null)
                _handler.OnActionStep(this, _stepCount, false);
        }

        /// <summary>
        /// Finishes the action.
        /// </summary>
        public void Finish(string actionDescription)
        {
            _actionDescription = actionDescription;
            Finish();
        }

        #endregion

    }
}
