namespace ColorConversion
{
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using Vintasoft.Imaging.Processing.Analyzers;
    /// <summary>
    /// Analyzer whose result value is the target itself, so a collector or conditional command can
    /// pass the target on unchanged as an analyzer result.
    /// </summary>
    internal class IdentityAnalyzer<TTarget>: Analyzer<TTarget, TTarget>
    {
        /// <summary>
        /// Initializes new instance of <see cref="ColorConversion.IdentityAnalyzer&lt;TTarget&gt;"/>
        /// class.
        /// </summary>
        internal IdentityAnalyzer()
            : base(StringTable.ldq())
        {
        }

        /// <summary>
        /// Performs analysis of target and returns the result of analysis.
        /// </summary>
        /// <param name="target">Target.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>Result of analysis.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            // The same object is both the analyzed target and the result value; nothing is copied
            // or transformed.
            return new AnalyzerResult<TTarget>(this, target, target);
        }
    }
}
