namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer that answers true or false for a target; derived classes give the answer in
    /// <see cref="Analyze"/>.
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    public abstract class PredicateAnalyzer<TTarget> : Analyzer<TTarget, bool>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PredicateAnalyzer&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of analyzer.</param>
        protected PredicateAnalyzer(string name)
            : base(name)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Analyzes the target and returns the predicate value as an analyzer result.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>The analysis result, or null if the analyzer cannot be applied to the target.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!CanApplyTo(target))
                return null;
            return new AnalyzerResult<bool>(this, target, Analyze(target));
        }

        /// <summary>
        /// Returns the predicate value for the target.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <returns>The predicate value.</returns>
        protected abstract bool Analyze(TTarget target);

        #endregion

    }
}
