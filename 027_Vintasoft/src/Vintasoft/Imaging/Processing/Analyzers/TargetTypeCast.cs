namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Converts target from one type to other type.
    /// </summary>
    public sealed class TargetTypeCast<TSourceTarget, TDestTarget> : Analyzer<TSourceTarget, TDestTarget>
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetTypeCast&lt;TSourceTarget, TDestTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">Name of new command.</param>
        public TargetTypeCast(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetTypeCast&lt;TSourceTarget, TDestTarget&gt;"/> class.
        /// </summary>
        public TargetTypeCast()
            : this(string.Format(global::ColorConversion.StringTable.GetTargetTypeCastCommandName(),
                                 typeof(TSourceTarget).Name,
                                 typeof(TDestTarget).Name))
        {

        }

        #endregion


        #region Methods

        /// <summary>
        /// Returns a value indicating whether this processing command supports
        /// the specified target object.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>
        /// <b>True</b> - this processing command supports the specified target;
        /// <br />
        /// <b>false</b> - this processing command does not support specified target.
        /// </returns>
        public override bool CanApplyTo(TSourceTarget target)
        {
            // Decided by the runtime type, so a null target is never applicable.
            return target is TDestTarget;
        }

        /// <summary>
        /// Executes processing command.
        /// </summary>
        /// <param name="target">Target for command execution.</param>
        /// <param name="processingState">Processing state that is shared between processing commands when they are executed.</param>
        /// <returns>Result of processing command execution.</returns>
        public override ProcessingResult Execute(TSourceTarget target, ProcessingState processingState)
        {
            // The cast through object is needed because the compiler cannot relate the two generic
            // parameters directly.
            if (target is TDestTarget)
                return new AnalyzerResult<TDestTarget>(this, target, (TDestTarget)(object)target);
            // Null means the cast did not apply; TryAnalyze treats it as failure.
            return null;
        }

        #endregion

    }
}
