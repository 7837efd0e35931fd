namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzer that gets the value of a property of the target.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    /// <typeparam name="TValue">Type of property value.</typeparam>
    public abstract class PropertyGetter<TTarget, TValue> : Analyzer<TTarget, TValue>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyGetter&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of property getter.</param>
        protected PropertyGetter(string name)
            : base(name)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the property value of the target.
        /// </summary>
        /// <returns>An analyzer result with the property value, or null if the target has no value.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            TValue value;
            if (!TryGetPropertyValue(target, out value))
                return null;
            return new AnalyzerResult<TValue>(this, target, value);
        }

        /// <summary>
        /// Tries to get the property value of the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="value">The property value.</param>
        /// <returns><b>True</b> if the target has a value; otherwise, <b>false</b>.</returns>
        public abstract bool TryGetPropertyValue(TTarget target, out TValue value);

        #endregion

    }
}
