namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Analyzes specified target and returns an analysis result.
    /// </summary>
    public abstract class Analyzer<TTarget, TValue> : ProcessingCommand<TTarget>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Analyzer&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The  name of processing command.</param>
        protected Analyzer(string name)
        {
            // Stored as given; a null name makes Name and ToString return null.
            this.name = name;
        }

        #endregion



        #region Properties

        string name;

        /// <summary>
        /// Gets the  name of processing command.
        /// </summary>
        /// <value>The  name of processing command.</value>
        public override string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets a value indicating whether this processing command can modify target object.
        /// </summary>
        /// <value>
        /// <b>True</b> - this processing command can modify target object;
        /// <br />
        /// <b>false</b> - this processing command cannot modify target object.
        /// </value>
        public override bool CanModifyTarget
        {
            get
            {
                // Analyzers only read the target and return a value, so callers may share the
                // target.
                return false;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Trys to analyze the specified target and returns an analysis result.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="value">Analysis result.</param>
        /// <returns>
        /// <b>True</b> - analysis of specified target is successful, analysis result is in <i>value</i>;
        /// <br />
        /// <b>false</b> - analysis of specified target failed, analysis result <i>value</i> is <b>null</b>.
        /// </returns>
        public bool TryAnalyze(TTarget target, out TValue value)
        {
            // CanApplyTo is checked first so Execute is never called on a target the analyzer
            // rejects.
            if (CanApplyTo(target))
            {
                // Runs with a throwaway state, so nothing is shared with other commands; a result
                // that is not an AnalyzerResult<TValue> throws here.
                AnalyzerResult<TValue> result = (AnalyzerResult<TValue>)Execute(target);
                if (result != null)
                {
                    value = result.Value;
                    return true;
                }
            }
            // On failure value is default(TValue), which is null only for reference types.
            value = default(TValue);
            return false;
        }
        
        #endregion

    }
}
