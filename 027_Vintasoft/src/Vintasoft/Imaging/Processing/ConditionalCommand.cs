namespace Vintasoft.Imaging.Processing
{
    using System;
    using System.ComponentModel;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using Vintasoft.Imaging.Processing.Analyzers;
    using ColorConversion;
    /// <summary>
    /// Processing command that performs action if <see cref="PredicateAnalyzer&lt;TTarget&gt;"/> returns true.
    /// </summary>
    /// <remarks>Follow to one of these conditions to avoid unexpected result:
    /// <list type="bullet">
    /// <item><description>If <see cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;.CanApplyTo(System.Object)"/> of <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition"/> returns true then <see cref="Vintasoft.Imaging.Processing.IValueProcessing.ProcessingTargetType"/> of <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch"/> and <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch"/> is <see cref="Vintasoft.Imaging.Processing.IValueProcessing.ProcessingTargetType"/>
    /// of <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition"/>.</description></item>
    /// <item><description><see cref="Vintasoft.Imaging.Processing.IValueProcessing.ProcessingTargetType"/> of <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch"/> is <see cref="Vintasoft.Imaging.Processing.IValueProcessing.ProcessingTargetType"/>
    /// of <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch"/>.</description></item>
    /// </list></remarks>
    /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;" />
    public partial class ConditionalCommand<TTarget> : CompoundProcessingCommand<TTarget>, IConditionalCommandInfo
    {
        #region Fields
        #region Private

        /// <summary>
        /// The name of processing command.
        /// </summary>
        private string name;

        /// <summary>
        /// Object that analyzes target to get predicate result.
        /// </summary>
        private Analyzer<TTarget, bool> condition;

        /// <summary>
        /// Command for processing target if the <see cref="Condition"/> analyzer returns true.
        /// </summary>
        private IProcessingCommand<TTarget> ifBranch;

        /// <summary>
        /// Processing command for processing target if the <see cref="Condition"/> analyzer returns false.
        /// </summary>
        private IProcessingCommand<TTarget> elseBranch;
        #endregion
        #endregion

        #region Constructors
        #region Public
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="condition">Analyzer determining a command processing type.</param>
        /// <param name="ifBranch">Command for processing target if the
        /// <paramref name="condition"/> analyzer returns true.</param>
        /// <param name="elseBranch">Command for processing target if the
        /// <paramref name="condition"/> analyzer returns false.</param>
        /// <remarks>This construction generates name of new instance of processing command in the next format:
        /// <b>ConditionalCommand(<i>condition</i>, <i>ifBranch</i>, <i>elseBranch</i>)</b>.
        /// </remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch" />
        public ConditionalCommand(
            Analyzer<TTarget, bool> condition,
            IProcessingCommand<TTarget> ifBranch,
            IProcessingCommand<TTarget> elseBranch)
            : this(null, condition, ifBranch, elseBranch)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="condition">Analyzer determining a command processing type.</param>
        /// <param name="ifBranch">Command for processing target if the <paramref name="condition"/> analyzer returns true.</param>
        /// <remarks>This construction generates name of new instance of processing command in the next format:
        /// <b>ConditionalCommand(<i>condition</i>, <i>ifBranch</i>)</b>.
        /// </remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch" />
        public ConditionalCommand(Analyzer<TTarget, bool> condition, ProcessingCommand<TTarget> ifBranch)
            : this(null, condition, ifBranch)
        {
        }

        #endregion
        #endregion
        #region Properties
        #region Public

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        /// <remarks>If field that stores the name of processing command is null, the name
        /// will be incrementally generated depends on from which constructor instance of processing command is instantiated.
        /// The construction determines how the name will be generated (see constructor documentation). The name will
        /// include brief names of the nested processing commands.</remarks>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch" />
        public override string Name
        {
            // When no explicit name is set, the name is built on each read from the current
            // condition and branch names.
            get
            {
                if (name == null)
                {
                    // The pattern is chosen by which branches are present; with both branches
                    // null, the last pattern is used with a null else branch.
                    if (IfBranch != null && ElseBranch != null)
                        return string.Format(StringTable.ldi(), Condition, IfBranch, ElseBranch);
                    if (IfBranch != null)
                        return string.Format(StringTable.ldj(), Condition, IfBranch);

                    return string.Format(StringTable.ldk(), Condition, ElseBranch);
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the command that analyzes target to get <see cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;"/> result.
        /// </summary>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch" />
        [Browsable(false)]
        public Analyzer<TTarget, bool> Condition
        {
            get
            {
                return condition;
            }
        }

        /// <summary>
        /// Gets processing command that is applied to target if the <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition"/> analyzer returns true.
        /// </summary>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.ElseBranch" />
        [Browsable(false)]
        public IProcessingCommand<TTarget> IfBranch
        {
            get
            {
                return ifBranch;
            }
        }

        /// <summary>
        /// Gets processing command that is applied to target if the <see cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition"/> analyzer returns false.
        /// </summary>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.IfBranch" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ConditionalCommand&lt;TTarget&gt;.Condition" />
        [Browsable(false)]
        public IProcessingCommand<TTarget> ElseBranch
        {
            get
            {
                return elseBranch;
            }
        }
        #endregion
        #region Private

        /// <summary>
        /// Gets the command that analyzes target to get predicate result.
        /// </summary>
        IProcessingCommandInfo IConditionalCommandInfo.Condition
        {
            get
            {
                return Condition;
            }
        }

        /// <summary>
        /// Gets command for processing target if the <see cref="Condition"/>
        /// analyzer returns true.
        /// </summary>
        IProcessingCommandInfo IConditionalCommandInfo.IfBranch
        {
            get
            {
                return IfBranch;
            }
        }

        /// <summary>
        /// Gets processing command for processing target if the <see cref="Condition"/>
        /// analyzer returns false.
        /// </summary>
        IProcessingCommandInfo IConditionalCommandInfo.ElseBranch
        {
            get
            {
                return ElseBranch;
            }
        }

        #endregion
        #endregion
        #region Methods
        #region Public

        /// <summary>
        /// Performs one iteration of processing.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>Object that describes the result of an iteration of processing.</returns>
        public override ProcessingResult Execute(TTarget target,
            ProcessingState processingState)
        {
            // A condition result that is not an AnalyzerResult<bool> throws InvalidCastException
            // here instead of being treated as false.
            AnalyzerResult<bool> conditionResult = (AnalyzerResult<bool>)Condition.Execute(target, processingState);

            // A condition that cannot decide makes the whole command return null; neither branch
            // runs.
            if (conditionResult == null)
                return null;

            ProcessingResult result = null;

            if (conditionResult.Value)
            {
                // A missing branch for the chosen outcome leaves the result null, so the command
                // reports no result.
                if (IfBranch != null)
                    result = IfBranch.Execute(target, processingState);
            }
            else
            {
                if (ElseBranch != null)
                    result = ElseBranch.Execute(target, processingState);
            }

            // A true or false condition whose branch produced nothing is reported the same way as
            // an undecided condition.
            if (result == null)
                return null;

            // When predicate results are kept, the condition result is placed first, then the
            // branch result, so the decision can be traced afterwards.
            if (processingState.StorePredicateResults)
                return new CompositeProcessingResult(this, target,
                    new ProcessingResult[] { conditionResult, result });
            
            return result;
        }

        #endregion

        #endregion
    }
}
