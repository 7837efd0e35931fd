namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer that keeps the results of another analyzer in the processing state, so that the
    /// same target is analyzed once per processing state.
    /// </summary>
    internal class CachedAnalyzer<TTarget, TValue> : Analyzer<TTarget, TValue>
    {

        Analyzer<TTarget, TValue> _analyzer;

        ProcessingResultCachingMethod _cachingMethod;

        internal CachedAnalyzer(Analyzer<TTarget, TValue> analyzer, ProcessingResultCachingMethod cachingMethod)
            : base(analyzer.Name)
        {
            _analyzer = analyzer;
            _cachingMethod = cachingMethod;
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
            // Results are kept under the inner analyzer, so every cached analyzer of the same
            // analyzer shares them.
            ProcessingResult result;
            switch (_cachingMethod)
            {
                case ProcessingResultCachingMethod.Remove:
                    processingState.RemoveCachedResult(_analyzer, target);
                    return null;

                case ProcessingResultCachingMethod.ProcessingAndRemove:
                    processingState.RemoveCachedResult(_analyzer, target);
                    return _analyzer.Execute(target, processingState);

                case ProcessingResultCachingMethod.ProcessingAndSet:
                    result = _analyzer.Execute(target, processingState);
                    processingState.SetCachedResult(_analyzer, target, result);
                    return Share(target, result);

                case ProcessingResultCachingMethod.GetOrProcessing:
                    if (processingState.TryGetCachedResult(_analyzer, target, out result))
                        return Share(target, result);
                    return _analyzer.Execute(target, processingState);

                default:
                    if (!processingState.TryGetCachedResult(_analyzer, target, out result))
                    {
                        result = _analyzer.Execute(target, processingState);
                        processingState.SetCachedResult(_analyzer, target, result);
                    }
                    return Share(target, result);
            }
        }

        /// <summary>
        /// Returns a result for the caller that the caller may dispose without touching the cached
        /// one: a new result with the cached value, or, when caching by reference, the cached result itself.
        /// </summary>
        ProcessingResult Share(TTarget target, ProcessingResult cachedResult)
        {
            if (cachedResult == null || _cachingMethod == ProcessingResultCachingMethod.ByReference)
                return cachedResult;
            return new AnalyzerResult<TValue>(this, target, ((AnalyzerResult<TValue>)cachedResult).Value);
        }

    }
}
