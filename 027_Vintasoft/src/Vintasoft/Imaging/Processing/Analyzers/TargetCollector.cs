namespace Vintasoft.Imaging.Processing.Analyzers
{
    using ColorConversion;

    /// <summary>
    /// Represents the <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultCollector&lt;TCollectorTarget, TValue&gt;"/>,
    /// which passes only items of target to the collector.
    /// </summary>
    /// <typeparam name="TTarget">The type which target is passed to the collector.</typeparam>
    public class TargetCollector<TTarget> : AnalyzerResultCollector<TTarget, TTarget>
    {

        #region Constructors

        #region Public

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.TargetCollector&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="collectPredicate">Collection using only target for witch <paramref name="collectPredicate"/> is true.</param>
        /// <remarks>This constructor generates name of new instance in form "<b>TargetCollector(<i>collectPredicate</i>)</b>".</remarks>
        public TargetCollector(PredicateAnalyzer<TTarget> collectPredicate)
            : this(string.Format(StringTable.lds(), collectPredicate),
            collectPredicate)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.TargetCollector&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">Result collector name.</param>
        /// <param name="collectPredicate">Collection using only target for witch <paramref name="collectPredicate"/> is true.</param>
        public TargetCollector(string name, PredicateAnalyzer<TTarget> collectPredicate)
            : base(name, new ConditionalAnalyzer<TTarget, TTarget>(collectPredicate,
            new IdentityAnalyzer<TTarget>()))
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.TargetCollector&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <remarks>This constructor generates name of new instance in form "<b>TargetCollector()</b>".</remarks>
        public TargetCollector()
            : this(string.Format(StringTable.ldr(), typeof(TTarget).Name))
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.TargetCollector&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">Result collector name.</param>
        public TargetCollector(string name)
            : base(name, new IdentityAnalyzer<TTarget>())
        {
        }

        #endregion

        #endregion

    }
}
