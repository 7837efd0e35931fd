namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// Base class for progress bar controllers.
    /// </summary>
    /// <remarks>
    /// Derived class determines the progress between <see cref="ProgressMinValue"/>
    /// and <see cref="ProgressMaxValue"/> values.
    /// </remarks>
    public abstract class ActionProgressHandlerBase : IActionProgressHandler
    {

        #region Fields

        /// <summary>
        /// The minimum possible progress value.
        /// </summary>
        double _progressMinValue;

        /// <summary>
        /// The maximum possible progress value.
        /// </summary>
        double _progressMaxValue;

        #endregion




        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionProgressHandlerBase"/> class.
        /// </summary>
        protected ActionProgressHandlerBase()
            : this(0, 100)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionProgressHandlerBase"/> class.
        /// </summary>
        /// <param name="progressMinValue">
        /// The minimum possible progress value.
        /// </param>
        /// <param name="progressMaxValue">
        /// The maximum possible progress value.
        /// </param>
        protected ActionProgressHandlerBase(double progressMinValue, double progressMaxValue)
        {
            // Neither bound is checked, so a minimum above the maximum gives progress values that
            // fall as steps rise.
            _progressMinValue = progressMinValue;
            _progressMaxValue = progressMaxValue;
        }

        #endregion




        #region Properties

        /// <summary>
        /// Gets the minimum possible progress value.
        /// </summary>
        /// <value>The minimum possible progress value.</value>
        public double ProgressMinValue
        {
            get
            {
                return _progressMinValue;
            }
        }

        /// <summary>
        /// Gets the maximum possible progress value.
        /// </summary>
        /// <value>The maximum possible progress value.</value>
        public double ProgressMaxValue
        {
            get
            {
                return _progressMaxValue;
            }
        }

        #endregion




        #region Methods

        /// <summary>
        /// Resets controller to initial state.
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Called when action step is called.
        /// </summary>
        /// <param name="actionProgressController">
        /// The action progress controller, which called progress updates.
        /// </param>
        /// <param name="actionStep">A zero-based action step number.</param>
        /// <param name="canCancel">
        /// A value indicating whether the progress can be interrupted or not.
        /// </param>
        /// <returns>
        /// <b>true</b> if is action must be canceled; otherwise, <b>false</b>.
        /// </returns>
        public bool OnActionStep(ActionProgressController actionProgressController, double actionStep, bool canCancel)
        {
            // Maps the step linearly from the step count onto the configured range. With the
            // default 0 to 100 and a StepCount of 4, step 1 gives 0 + 100 * 1 / 4 = 25 and step 4
            // gives 100. Because the arithmetic is double, a StepCount of zero does not throw: it
            // gives infinity or NaN, which OnProgress then receives. The step is not clamped, so a
            // step past StepCount gives a value above the maximum.
            double progressValue = _progressMinValue + (((_progressMaxValue - _progressMinValue) * actionStep) / actionProgressController.StepCount);
            // The cancel request comes from the derived class, and this method returns it
            // unchanged.
            return OnProgress(actionProgressController, progressValue, canCancel);
        }

        /// <summary>
        /// Called when action progress is updated.
        /// </summary>
        /// <param name="actionProgressController">
        /// The action progress controller, which called progress updates.
        /// </param>
        /// <param name="progressValue">The progress value, between <see cref="ProgressMinValue"/>
        /// and <see cref="ProgressMaxValue"/> values.</param>
        /// <param name="canCancel">
        /// A value indicating whether the progress can be interrupted or not.
        /// </param>
        /// <returns>
        /// <b>true</b> if is action must be canceled; otherwise, <b>false</b>.
        /// </returns>
        protected abstract bool OnProgress(ActionProgressController actionProgressController, double progressValue, bool canCancel);

        #endregion

    }
}
