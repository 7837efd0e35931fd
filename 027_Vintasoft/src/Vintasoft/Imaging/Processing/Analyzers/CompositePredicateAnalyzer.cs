namespace Vintasoft.Imaging.Processing.Analyzers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using Vintasoft.Imaging.Processing;
    using ColorConversion;

    /// <summary>
    /// Predicate analyzer that combines the results of several predicate analyzers
    /// with a conditional operator.
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    public sealed class CompositePredicateAnalyzer<TTarget> : PredicateAnalyzer<TTarget>, ICompositePredicateAnalyzerInfo
    {

        #region Fields

        /// <summary>
        /// The conditional operator.
        /// </summary>
        private ConditionalOperator conditionalOperator;

        /// <summary>
        /// The predicate analyzers to combine.
        /// </summary>
        private PredicateAnalyzer<TTarget>[] arguments;

        /// <summary>
        /// The position.
        /// </summary>
        private int position;

        #endregion



        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.CompositePredicateAnalyzer&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of analyzer.</param>
        /// <param name="expressionOperator">The conditional operator.</param>
        /// <param name="arguments">The predicate analyzers to combine.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="arguments"/> is empty.</exception>
        public CompositePredicateAnalyzer(string name, ConditionalOperator expressionOperator, params PredicateAnalyzer<TTarget>[] arguments)
            : base(name)
        {
            // At least one argument is required; a null array throws NullReferenceException
            // instead of this exception.
            if (arguments.Length == 0)
                throw new ArgumentOutOfRangeException();

            this.conditionalOperator = expressionOperator;
            this.arguments = arguments;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.CompositePredicateAnalyzer&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="expressionOperator">The conditional operator.</param>
        /// <param name="arguments">The predicate analyzers to combine.</param>
        /// <remarks>This constructor generates name of new instance from the names of <paramref name="arguments"/>.</remarks>
        public CompositePredicateAnalyzer(ConditionalOperator expressionOperator, params PredicateAnalyzer<TTarget>[] arguments)
            : this(GetName(expressionOperator, arguments), expressionOperator, arguments)
        {
        }

        #endregion

        #endregion



        #region Properties

        #region Public

        /// <summary>
        ///     Gets a value indicating whether the analyzer supports concurrent execution 
        ///     and entry of the same analyzer instance.
        /// </summary>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // Every argument must support concurrency; one that does not makes the whole
                // composite unsupported.
                foreach (PredicateAnalyzer<TTarget> argument in Arguments)
                {
                    if (!argument.IsMultithreadingSupported)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the conditional operator.
        /// </summary>
        [Description("The conditional operator.")]
        public ConditionalOperator ConditionalOperator
        {
            get
            {
                return conditionalOperator;
            }
        }

        /// <summary>
        /// Gets the predicate analyzers to combine.
        /// </summary>
        [Browsable(false)]
        public PredicateAnalyzer<TTarget>[] Arguments
        {
            get
            {
                return arguments;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the predicate analyzers to combine.
        /// </summary>
        IProcessingCommandInfo[] ICompositePredicateAnalyzerInfo.Arguments
        {
            get
            {
                return Arguments;
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        internal int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        #endregion

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Determines whether the analyzer can be applied to analysis of the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// <b>True</b> if analyzer can be applied to the target;
        /// otherwise, <b>false</b>.
        /// </returns>
        public override bool CanApplyTo(TTarget target)
        {
            // For And, only the first argument is checked, so Execute can still return null when a
            // later argument is not applicable.
            if (Arguments.Length > 0)
            {
                if (conditionalOperator == ConditionalOperator.And)
                    return Arguments[0].CanApplyTo(target);

                // For Or, one applicable argument is enough; any operator other than And or Or
                // gives false.
                if (conditionalOperator == ConditionalOperator.Or)
                {
                    foreach (PredicateAnalyzer<TTarget> argument in Arguments)
                    {
                        if (argument.CanApplyTo(target))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Executes the analyzer with the specified target.
        /// </summary>
        /// <param name="target">The analyzed target.</param>
        /// <param name="processingState">The state of processing.</param>
        /// <returns>The analysis result (or null if target cannot be analyzed).</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            AnalyzerResult<bool> result = null;
            List<ProcessingResult> results = new List<ProcessingResult>();

            if (conditionalOperator == ConditionalOperator.And)
            {
                // And short-circuits on the first false; any argument that cannot be applied or
                // gives no result makes the whole result null.
                for (int i = 0; i < Arguments.Length; i++)
                {
                    if (!Arguments[i].CanApplyTo(target))
                        return null;

                    AnalyzerResult<bool> argumentResult = Arguments[i].Execute(target, processingState) as AnalyzerResult<bool>;
                    if (argumentResult == null)
                        return null;

                    results.Add(argumentResult);
                    if (!argumentResult.Value)
                    {
                        // The results up to and including the deciding false are kept, so later
                        // arguments are never run.
                        result = new CompoundAnalyzerResult<bool>(this, target, false, results);
                        break;
                    }
                }

                if (result == null)
                    result = new CompoundAnalyzerResult<bool>(this, target, true, results);
            }
            else if (conditionalOperator == ConditionalOperator.Or)
            {
                // Or skips arguments that cannot be applied or give no result; if none give true,
                // the result is false, including when all were skipped.
                for (int i = 0; i < Arguments.Length; i++)
                {
                    if (!Arguments[i].CanApplyTo(target))
                        continue;

                    AnalyzerResult<bool> argumentResult = Arguments[i].Execute(target, processingState) as AnalyzerResult<bool>;
                    if (argumentResult == null)
                        continue;

                    results.Add(argumentResult);
                    // Stops at the first true; the kept results end with that argument.
                    if (argumentResult.Value)
                    {
                        result = new CompoundAnalyzerResult<bool>(this, target, true, results);
                        break;
                    }
                }

                if (result == null)
                    result = new CompoundAnalyzerResult<bool>(this, target, false, results);
            }
            else
            {
                // The operator is checked only here, so a composite with an unsupported operator
                // constructs fine and fails on first use.
                throw new NotSupportedException();
            }

            return result;
        }

        /// <summary>
        /// Checks the specified target. This method is not supported.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>This method does not return a value.</returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        protected override bool Analyze(TTarget target)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the name of composite expression.
        /// </summary>
        /// <param name="conditionalOperator">The conditional operator.</param>
        /// <param name="arguments">The predicate analyzers to combine.</param>
        /// <returns>The name of composite expression.</returns>
        private static string GetName(ConditionalOperator conditionalOperator, PredicateAnalyzer<TTarget>[] arguments)
        {
            StringBuilder sb = new StringBuilder();
            if (arguments.Length > 0)
            {
                // The first argument gets the leading pattern and each later one is prefixed with
                // the upper-cased operator, e.g. three arguments give a, OP b, OP c.
                sb.Append(string.Format(StringTable.ldl(), arguments[0]));
                for (int i = 1; i < arguments.Length; i++)
                    sb.Append(string.Format(StringTable.ldm(), conditionalOperator.ToString().ToUpper(), arguments[i]));
            }
            return sb.ToString();
        }

        #endregion

        #endregion
    }
}
