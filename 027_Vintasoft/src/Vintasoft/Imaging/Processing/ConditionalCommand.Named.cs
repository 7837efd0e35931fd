namespace Vintasoft.Imaging.Processing
{
    using Vintasoft.Imaging.Processing.Analyzers;

    /// <summary>
    /// The named constructors of <see cref="ConditionalCommand&lt;TTarget&gt;"/>, which the
    /// unnamed ones call with a null name.
    /// </summary>
    public partial class ConditionalCommand<TTarget>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of command; null builds the name from the parts.</param>
        /// <param name="condition">Analyzer determining which branch is executed.</param>
        /// <param name="ifBranch">Command executed if the condition is true.</param>
        /// <param name="elseBranch">Command executed if the condition is false.</param>
        public ConditionalCommand(
            string name,
            Analyzer<TTarget, bool> condition,
            IProcessingCommand<TTarget> ifBranch,
            IProcessingCommand<TTarget> elseBranch)
            : base(new IProcessingCommand<TTarget>[] { condition, ifBranch, elseBranch })
        {
            this.name = name;
            this.condition = condition;
            this.ifBranch = ifBranch;
            this.elseBranch = elseBranch;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of command; null builds the name from the parts.</param>
        /// <param name="condition">Analyzer determining whether the branch is executed.</param>
        /// <param name="ifBranch">Command executed if the condition is true.</param>
        public ConditionalCommand(string name, Analyzer<TTarget, bool> condition, ProcessingCommand<TTarget> ifBranch)
            : this(name, condition, ifBranch, null)
        {
        }
    }
}
