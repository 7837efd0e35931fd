namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Result of <see cref="AnalyzerResultsComparer&lt;TTarget, TValue&gt;"/>: the comparison outcome
    /// together with its operands (operand values, or the operand analyzer results when predicate
    /// results are kept).
    /// </summary>
    /// <typeparam name="TValue">Type of compared values.</typeparam>
    public class ComparerResult<TValue> : AnalyzerResult<bool>
    {

        #region Fields

        /// <summary>
        /// The left operand.
        /// </summary>
        object _left;

        /// <summary>
        /// The right operand.
        /// </summary>
        object _right;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparerResult&lt;TValue&gt;"/> class.
        /// </summary>
        /// <param name="comparer">The comparer.</param>
        /// <param name="target">The analyzed target.</param>
        /// <param name="value">The comparison outcome.</param>
        /// <param name="left">The left operand: a value or an analyzer result.</param>
        /// <param name="comparisonOperator">The comparison operator.</param>
        /// <param name="right">The right operand: a value or an analyzer result.</param>
        public ComparerResult(IProcessingCommandInfo comparer, object target, bool value,
            object left, ComparisonOperator comparisonOperator, object right)
            : base(comparer, target, value)
        {
            _left = left;
            _right = right;
        }

        #endregion



        #region Methods

        /// <summary>
        /// Disposes the operands that are kept analyzer results.
        /// </summary>
        public override void Dispose()
        {
            ProcessingResult left = _left as ProcessingResult;
            if (left != null)
                left.Dispose();
            ProcessingResult right = _right as ProcessingResult;
            if (right != null)
                right.Dispose();
        }

        #endregion

    }
}
