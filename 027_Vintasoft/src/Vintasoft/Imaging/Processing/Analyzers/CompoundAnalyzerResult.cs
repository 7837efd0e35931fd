using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer result that keeps the results of the nested analyzers it was computed from
    /// (predicates store them when <see cref="ProcessingState.StorePredicateResults"/> is set).
    /// </summary>
    /// <typeparam name="TValue">Type of analysis value.</typeparam>
    public class CompoundAnalyzerResult<TValue> : AnalyzerResult<TValue>
    {

        #region Fields

        /// <summary>
        /// The kept results of the nested analyzers.
        /// </summary>
        ICollection<ProcessingResult> _results;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundAnalyzerResult&lt;TValue&gt;"/> class.
        /// </summary>
        /// <param name="analyzer">The analyzer that produced the value.</param>
        /// <param name="target">The analyzed target.</param>
        /// <param name="value">The analysis value.</param>
        /// <param name="results">The results of the nested analyzers.</param>
        public CompoundAnalyzerResult(IProcessingCommandInfo analyzer, object target, TValue value, ICollection<ProcessingResult> results)
            : base(analyzer, target, value)
        {
            _results = results;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Disposes the kept nested results, which belong to this result.
        /// </summary>
        public override void Dispose()
        {
            if (_results != null)
                foreach (ProcessingResult result in _results)
                    if (result != null)
                        result.Dispose();
        }

        #endregion

    }
}
