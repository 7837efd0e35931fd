using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command that evaluates a predicate on the target and, when the predicate gives
    /// the activation value, reports a <see cref="TriggerActivationResult"/> to the processing state.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    public class Trigger<TTarget> : ProcessingCommand<TTarget>, ITriggerInfo
    {

        #region Fields

        string _name;

        Analyzer<TTarget, bool> _predicate;

        bool _activationValue;

        TriggerSeverity _severity;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Trigger&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of trigger.</param>
        /// <param name="predicate">The predicate that is evaluated on the target.</param>
        /// <param name="activationValue">The predicate value that activates the trigger.</param>
        /// <param name="severity">The severity of trigger.</param>
        public Trigger(string name, Analyzer<TTarget, bool> predicate, bool activationValue, TriggerSeverity severity)
        {
            _name = name;
            _predicate = predicate;
            _activationValue = activationValue;
            _severity = severity;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of trigger; a trigger without a name has the name of its predicate.
        /// </summary>
        public override string Name
        {
            get
            {
                if (_name == null)
                    return _predicate.Name;
                return _name;
            }
        }

        /// <summary>
        /// Gets the predicate of trigger.
        /// </summary>
        public Analyzer<TTarget, bool> Predicate
        {
            get
            {
                return _predicate;
            }
        }

        IProcessingCommandInfo ITriggerInfo.Predicate
        {
            get
            {
                return _predicate;
            }
        }

        /// <summary>
        /// Gets the predicate value that activates the trigger.
        /// </summary>
        public bool ActivationValue
        {
            get
            {
                return _activationValue;
            }
        }

        /// <summary>
        /// Gets the severity of trigger.
        /// </summary>
        public TriggerSeverity Severity
        {
            get
            {
                return _severity;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the trigger can modify the target; a trigger only reads it.
        /// </summary>
        public override bool CanModifyTarget
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the trigger supports multithreading.
        /// </summary>
        public override bool IsMultithreadingSupported
        {
            get
            {
                return _predicate.IsMultithreadingSupported;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether the predicate of trigger can be applied to the target.
        /// </summary>
        public override bool CanApplyTo(TTarget target)
        {
            return _predicate.CanApplyTo(target);
        }

        /// <summary>
        /// Evaluates the predicate; if it gives the activation value, the activation is reported to
        /// <paramref name="processingState"/> and returned.
        /// </summary>
        /// <returns>The activation result, or null if the trigger is not activated.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!_predicate.CanApplyTo(target))
                return null;
            AnalyzerResult<bool> predicateResult = (AnalyzerResult<bool>)_predicate.Execute(target, processingState);
            if (predicateResult == null)
                return null;
            bool value = predicateResult.Value;
            predicateResult.Dispose();
            if (value != _activationValue)
                return null;

            TriggerActivationResult result = new TriggerActivationResult(this, target, _severity);
            processingState.NotifyTriggerActivated(result);
            return result;
        }

        #endregion

    }
}
