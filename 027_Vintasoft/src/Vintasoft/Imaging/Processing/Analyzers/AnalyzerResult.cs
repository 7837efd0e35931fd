namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Result of an analyzer: the processing result that carries the analyzed value.
    /// </summary>
    /// <typeparam name="TValue">Type of analysis value.</typeparam>
    public class AnalyzerResult<TValue> : ProcessingResult
    {

        #region Fields

        /// <summary>
        /// The analysis value.
        /// </summary>
        TValue _value;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyzerResult&lt;TValue&gt;"/> class.
        /// </summary>
        /// <param name="analyzer">The analyzer that produced the value.</param>
        /// <param name="target">The analyzed target.</param>
        /// <param name="value">The analysis value.</param>
        public AnalyzerResult(IProcessingCommandInfo analyzer, object target, TValue value)
            : base(analyzer, target)
        {
            _value = value;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the analysis value.
        /// </summary>
        public TValue Value
        {
            get
            {
                return _value;
            }
        }

        #endregion

    }
}
