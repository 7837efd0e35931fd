namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer that gets a value of the target with one analyzer and analyzes that value with a
    /// second analyzer.
    /// </summary>
    internal class ValueAnalyzer<TTarget, TValue, TResult> : Analyzer<TTarget, TResult>
    {

        Analyzer<TTarget, TValue> _valueGetter;

        Analyzer<TValue, TResult> _analyzer;

        internal ValueAnalyzer(Analyzer<TTarget, TValue> valueGetter, Analyzer<TValue, TResult> analyzer)
            : base(analyzer.Name)
        {
            _valueGetter = valueGetter;
            _analyzer = analyzer;
        }

        public override bool IsMultithreadingSupported
        {
            get
            {
                return _valueGetter.IsMultithreadingSupported && _analyzer.IsMultithreadingSupported;
            }
        }

        public override bool CanApplyTo(TTarget target)
        {
            return _valueGetter.CanApplyTo(target);
        }

        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!_valueGetter.CanApplyTo(target))
                return null;
            AnalyzerResult<TValue> valueResult = (AnalyzerResult<TValue>)_valueGetter.Execute(target, processingState);
            if (valueResult == null)
                return null;
            // A value the second analyzer cannot take gives no result, as a missing value does.
            if (!_analyzer.CanApplyTo(valueResult.Value))
            {
                valueResult.Dispose();
                return null;
            }
            AnalyzerResult<TResult> result = (AnalyzerResult<TResult>)_analyzer.Execute(valueResult.Value, processingState);
            if (result == null)
            {
                valueResult.Dispose();
                return null;
            }
            // When predicate results are kept, both inner results stay as children.
            if (processingState.StorePredicateResults)
                return new CompoundAnalyzerResult<TResult>(this, target, result.Value, new ProcessingResult[] { valueResult, result });
            TResult value = result.Value;
            result.Dispose();
            valueResult.Dispose();
            return new AnalyzerResult<TResult>(this, target, value);
        }

    }
}
