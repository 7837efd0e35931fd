namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer that gives the value of <see cref="Analyzer"/> only for targets for which the
    /// condition is true; for other targets it gives no result.
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    /// <typeparam name="TValue">Type of analysis value.</typeparam>
    public class ConditionalAnalyzer<TTarget, TValue> : Analyzer<TTarget, TValue>
    {

        #region Fields

        /// <summary>
        /// The condition.
        /// </summary>
        PredicateAnalyzer<TTarget> _condition;

        /// <summary>
        /// The analyzer that gives the value.
        /// </summary>
        Analyzer<TTarget, TValue> _analyzer;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalAnalyzer&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="analyzer">The analyzer that gives the value when the condition is true.</param>
        public ConditionalAnalyzer(PredicateAnalyzer<TTarget> condition, Analyzer<TTarget, TValue> analyzer)
            : base(string.Format(global::ColorConversion.StringTable.ldj(), condition, analyzer))
        {
            _condition = condition;
            _analyzer = analyzer;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether both the condition and the analyzer can be applied
        /// to the target.
        /// </summary>
        /// <param name="target">The target.</param>
        public override bool CanApplyTo(TTarget target)
        {
            return _condition.CanApplyTo(target) && _analyzer.CanApplyTo(target);
        }

        /// <summary>
        /// Returns the analyzer result if the condition is true for the target, otherwise null.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="processingState">State of processing.</param>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!CanApplyTo(target))
                return null;
            AnalyzerResult<bool> conditionResult = (AnalyzerResult<bool>)_condition.Execute(target, processingState);
            if (conditionResult == null)
                return null;
            bool isTrue = conditionResult.Value;
            conditionResult.Dispose();
            if (!isTrue)
                return null;
            return _analyzer.Execute(target, processingState);
        }

        #endregion

    }
}
