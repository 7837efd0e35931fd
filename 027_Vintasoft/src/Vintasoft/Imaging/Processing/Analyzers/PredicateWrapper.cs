namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Predicate analyzer that gives the value of a boolean analyzer, or its negation.
    /// </summary>
    internal class PredicateWrapper<TTarget> : PredicateAnalyzer<TTarget>
    {

        Analyzer<TTarget, bool> _analyzer;

        bool _negate;

        /// <summary>
        /// The name comes from the wrapped analyzer, so a null analyzer throws at construction.
        /// </summary>
        internal PredicateWrapper(Analyzer<TTarget, bool> analyzer, bool negate)
            : base(analyzer.Name)
        {
            _analyzer = analyzer;
            _negate = negate;
        }

        public override bool IsMultithreadingSupported
        {
            get
            {
                return _analyzer.IsMultithreadingSupported;
            }
        }

        public override bool CanApplyTo(TTarget target)
        {
            return _analyzer.CanApplyTo(target);
        }

        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            // Returns null when the wrapped analyzer cannot apply to the target or gives no
            // result.
            if (!_analyzer.CanApplyTo(target))
                return null;
            AnalyzerResult<bool> result = (AnalyzerResult<bool>)_analyzer.Execute(target, processingState);
            if (result == null)
                return null;
            // Exclusive or: with _negate true, true becomes false; with _negate false, the value
            // is unchanged.
            bool value = result.Value != _negate;
            // When predicate results are stored, the inner result is kept as a child; otherwise it
            // is disposed once its value has been read.
            if (processingState.StorePredicateResults)
                return new CompoundAnalyzerResult<bool>(this, target, value, new ProcessingResult[] { result });
            result.Dispose();
            return new AnalyzerResult<bool>(this, target, value);
        }

        protected override bool Analyze(TTarget target)
        {
            // Execute handles the whole evaluation, so Analyze is never reached through it.
            throw new System.NotSupportedException();
        }

    }
}
