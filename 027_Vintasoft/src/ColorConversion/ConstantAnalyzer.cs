namespace ColorConversion
{
    using System;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using Vintasoft.Imaging.Processing.Analyzers;
    /// <summary>
    /// Class constant reader.
    /// </summary>
    /// <typeparam name="TTarget">Type of target.</typeparam>
    internal sealed class ConstantAnalyzer<TTarget, TValue>: Analyzer<TTarget, TValue>
    {
        #region Fields
        #region Private

        /// <summary>
        /// Value of constant.
        /// </summary>
        private TValue constantValue;

        #endregion

        #endregion

        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorConversion.ConstantAnalyzer&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The human readable representation of constant.</param>
        /// <param name="value">The value of constant.</param>
        internal ConstantAnalyzer(string name, TValue value)
            : base(name)
        {
            // Stored once and returned for every target, so every execution yields the same value
            // whatever the target is.
            this.constantValue = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorConversion.ConstantAnalyzer&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="value">The value of constant.</param>
        internal ConstantAnalyzer(TValue value)
            : base(value.ToString())
        {
            // The name comes from value.ToString(), so a null reference-type value throws here
            // before the base constructor runs.
            this.constantValue = value;
        }
       
        #endregion

        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// Gets the value of constant.
        /// </summary>
        internal TValue ConstantValue
        {
            get
            {
                return constantValue;
            }
        }

        #endregion

        #endregion


        #region Methods

        #region Public

        /// <summary>
        /// Performs analysis of target and returns the result of analysis.
        /// </summary>
        /// <param name="target">Analyzed target.</param>
        /// <param name="processingState">The state of processing.</param>
        /// <returns>Result of analysis.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            // The target is recorded in the result but is never read or inspected.
            return new AnalyzerResult<TValue>(this, target, ConstantValue);
        }

        #endregion

        #endregion
    }
}
