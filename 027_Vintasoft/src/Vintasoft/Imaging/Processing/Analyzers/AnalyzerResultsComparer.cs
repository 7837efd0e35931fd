namespace Vintasoft.Imaging.Processing.Analyzers
{
    using System;
    using System.ComponentModel;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using ColorConversion;

    /// <summary>
    /// Processing command determining which processing command will be processed concerning to
    /// predicate analyzer result. The predicate analyzer gets an argument value according
    /// to the specified comparison operator and comparing expression checks if <b>TValues</b>
    /// are identical.
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    /// <typeparam name="TValue">Type of target of processing commands.</typeparam>
    /// <remarks>Processes <typeparamref name="TValue"/> and instances of IComparable<typeparamref name="TValue"/>.</remarks>
    /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.PredicateAnalyzer&lt;TTarget&gt;" />
    /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.ComparisonOperator" />
    /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultsComparer&lt;TTarget, TValue&gt;" />
    public sealed class AnalyzerResultsComparer<TTarget, TValue> : PredicateAnalyzer<TTarget>, IAnalyzerResultsComparerInfo
        where TValue : IComparable
    {

        #region Fields

        /// <summary>
        /// First analyzer for comparison of its results.
        /// </summary>
        private Analyzer<TTarget, TValue> leftAnalyzer;

        /// <summary>
        /// Comparison operator.
        /// </summary>
        private ComparisonOperator comparisonOperator;

        /// <summary>
        /// Second analyzer for comparison of its results.
        /// </summary>
        private Analyzer<TTarget, TValue> rightAnalyzer;

        /// <summary>
        /// Compare an analyzer result with a constant value of type <typeparamref name="TValue"/>.
        /// </summary>
        private TValue rightConstantValue;

        /// <summary>
        /// The comparison index.
        /// </summary>
        private int comparisonIndex;

        #endregion



        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultsComparer&lt;TTarget, TValue&gt;"/>
        /// class with the name of comparing analyzer.
        /// </summary>
        /// <param name="name">Name of the comparing analyzer.</param>
        /// <param name="leftAnalyzer">First analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <param name="comparisonOperator">Operator that determines how to compare <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of comparing analyzers.</param>
        /// <param name="rightAnalyzer">Second analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        public AnalyzerResultsComparer(string name, Analyzer<TTarget, TValue> leftAnalyzer, ComparisonOperator comparisonOperator, Analyzer<TTarget, TValue> rightAnalyzer)
            : base(name)
        {
            // With the analyzer constructor, the right constant stays at the default of TValue and
            // is never used, because a non-null RightAnalyzer takes precedence.
            this.leftAnalyzer = leftAnalyzer;
            this.comparisonOperator = comparisonOperator;
            this.rightAnalyzer = rightAnalyzer;
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultsComparer&lt;TTarget, TValue&gt;"/>
        /// class with the name of comparing analyzer.
        /// </summary>
        /// <param name="name">Name of the comparing analyzer.</param>
        /// <param name="leftAnalyzer">Analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <param name="comparisonOperator">Operator that determines how to compare <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of comparing analyzers.</param>
        /// <param name="rightConstantValue">Compare an analyzer result with an <paramref name="rightConstantValue"/> of type <typeparamref name="TValue"/>.</param>
        public AnalyzerResultsComparer(string name, Analyzer<TTarget, TValue> leftAnalyzer, ComparisonOperator comparisonOperator, TValue rightConstantValue)
            : base(name)
        {
            // RightAnalyzer stays null here, and that null is what makes Execute compare against
            // the constant.
            this.leftAnalyzer = leftAnalyzer;
            this.comparisonOperator = comparisonOperator;
            this.rightConstantValue = rightConstantValue;
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultsComparer&lt;TTarget, TValue&gt;"/>
        /// class.
        /// </summary>
        /// <param name="leftArgument">First analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <param name="comparisonOperator">Operator that determines how to compare <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of comparing analyzers.</param>
        /// <param name="rightArgument">Second analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <remarks>This constructor generates a name of analyzer in the next format:
        /// "<b><see cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;.Name">AnalyzerResults.Name</see>
        /// (<paramref name="leftArgument"/> <paramref name="comparisonOperator"/> <paramref name="rightArgument"/>)</b>".</remarks>
        public AnalyzerResultsComparer(Analyzer<TTarget, TValue> leftArgument, ComparisonOperator comparisonOperator, Analyzer<TTarget, TValue> rightArgument)
            : this(GetName(leftArgument, comparisonOperator, rightArgument), leftArgument, comparisonOperator, rightArgument)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResultsComparer&lt;TTarget, TValue&gt;"/>
        /// class.
        /// </summary>
        /// <param name="leftArgument">Analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <param name="comparisonOperator">Operator that determines how to compare <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of comparing analyzers.</param>
        /// <param name="rightConstantValue">Compare an analyzer result with an <paramref name="rightConstantValue"/> of type <typeparamref name="TValue"/>.</param>
        /// <remarks>This constructor generates a name of analyzer in the next format:
        /// "<b><see cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget, TResult&gt;.Name">AnalyzerResults.Name</see>
        /// (<paramref name="leftArgument"/> <paramref name="comparisonOperator"/> <paramref name="rightConstantValue"/>)</b>".</remarks>
        public AnalyzerResultsComparer(Analyzer<TTarget, TValue> leftArgument, ComparisonOperator comparisonOperator, TValue rightConstantValue)
            : this(GetName(leftArgument, comparisonOperator, rightConstantValue), leftArgument, comparisonOperator, rightConstantValue)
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
        /// <returns><b>True</b> if the analyzer supports concurrent execution and entry 
        ///     of the same analyzer instance; otherwise, <b>false</b>.
        /// </returns>
        public override bool IsMultithreadingSupported
        {
            get
            {
                // LeftAnalyzer is dereferenced without a check, so a null left analyzer throws
                // here as well as in CanApplyTo and Execute.
                if (!LeftAnalyzer.IsMultithreadingSupported)
                    return false;
                if (RightAnalyzer != null && !RightAnalyzer.IsMultithreadingSupported)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Gets analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.
        /// </summary>
        [Browsable(false)]
        public Analyzer<TTarget, TValue> LeftAnalyzer
        {
            get
            {
                return leftAnalyzer;
            }
        }

        /// <summary>
        /// Gets the comparison operator that determines how to compare
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of
        /// comparing analyzers.
        /// </summary>
        [Description("The comparison operator.")]
        public ComparisonOperator ComparisonOperator
        {
            get
            {
                return comparisonOperator;
            }
        }

        /// <summary>
        /// Gets analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.
        /// </summary>
        [Browsable(false)]
        public Analyzer<TTarget, TValue> RightAnalyzer
        {
            get
            {
                return rightAnalyzer;
            }
        }

        /// <summary>
        /// Gets an <paramref name="rightConstantValue"/> of type <typeparamref name="TValue"/>.
        /// </summary>
        [Browsable(false)]
        public TValue RightConstantValue
        {
            get
            {
                return rightConstantValue;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the analyzer of left operand.
        /// </summary>
        IProcessingCommandInfo IAnalyzerResultsComparerInfo.LeftAnalyzer
        {
            get
            {
                return LeftAnalyzer;
            }
        }

        /// <summary>
        /// Gets the analyzer of right operand.
        /// </summary>
        IProcessingCommandInfo IAnalyzerResultsComparerInfo.RightAnalyzer
        {
            get
            {
                return RightAnalyzer;
            }
        }

        /// <summary>
        /// Gets the constant of right operand.
        /// </summary>
        object IAnalyzerResultsComparerInfo.RightConstantValue
        {
            get
            {
                return RightConstantValue;
            }
        }

        /// <summary>
        /// Gets or sets the comparison index.
        /// </summary>
        internal int ComparisonIndex
        {
            get
            {
                return comparisonIndex;
            }
            set
            {
                comparisonIndex = value;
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
            // Both operands must be applicable; a constant right operand is always applicable.
            if (LeftAnalyzer.CanApplyTo(target) &&
                (RightAnalyzer == null || RightAnalyzer.CanApplyTo(target)))
                return true;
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
            // Applicability is checked again because callers may call Execute without calling
            // CanApplyTo first.
            if (!LeftAnalyzer.CanApplyTo(target))
                return null;

            AnalyzerResult<TValue> leftResult = (AnalyzerResult<TValue>)LeftAnalyzer.Execute(target, processingState);
            if (leftResult == null)
                return null;

            int compareResult;
            AnalyzerResult<TValue> rightResult = null;

            if (RightAnalyzer != null)
            {
                if (!RightAnalyzer.CanApplyTo(target))
                    return null;

                rightResult = (AnalyzerResult<TValue>)RightAnalyzer.Execute(target, processingState);
                if (rightResult == null)
                    return null;

                // Null sorts below any value and two nulls are equal; for example, a null left
                // against a right of 5 gives -1, so Less is true.
                if (leftResult.Value != null && rightResult.Value != null)
                    compareResult = leftResult.Value.CompareTo(rightResult.Value);
                else if (leftResult.Value != null)
                    compareResult = 1;
                else if (rightResult.Value != null)
                    compareResult = -1;
                else
                    compareResult = 0;
            }
            else
            {
                // Same null ordering as the analyzer branch, applied to the constant.
                if (leftResult.Value != null && RightConstantValue != null)
                    compareResult = leftResult.Value.CompareTo(RightConstantValue);
                else if (leftResult.Value == null && RightConstantValue == null)
                    compareResult = 0;
                else if (leftResult.Value == null)
                    compareResult = -1;
                else
                    compareResult = 1;
            }

            bool result = false;
            // The three-way compareResult is mapped onto the operator, so only its sign matters,
            // not its size.
            switch (ComparisonOperator)
            {
                case ComparisonOperator.LessOrEqual:
                    result = compareResult <= 0;
                    break;
                case ComparisonOperator.Less:
                    result = compareResult < 0;
                    break;
                case ComparisonOperator.Equal:
                    result = compareResult == 0;
                    break;
                case ComparisonOperator.NotEqual:
                    result = compareResult != 0;
                    break;
                case ComparisonOperator.GreaterOrEqual:
                    result = compareResult >= 0;
                    break;
                case ComparisonOperator.Greater:
                    result = compareResult > 0;
                    break;
                // An operator value outside the six handled cases throws instead of silently
                // yielding false.
                default:
                    throw new NotSupportedException();
            }

            // When predicate results are kept, the operand results are stored as they are and are
            // not disposed.
            if (processingState.StorePredicateResults)
            {
                if (RightAnalyzer != null)
                    return new ComparerResult<TValue>(this, target, result, leftResult, ComparisonOperator, rightResult);

                return new ComparerResult<TValue>(this, target, result, leftResult, ComparisonOperator, RightConstantValue);
            }
            else
            {
                // Values are copied out before Dispose so the returned result does not keep the
                // operand results alive.
                TValue leftAnalyzerResult = leftResult.Value;
                leftResult.Dispose();

                TValue rightAnalyzerResult;
                if (rightResult != null)
                {
                    rightAnalyzerResult = rightResult.Value;
                    rightResult.Dispose();
                }
                else
                    rightAnalyzerResult = RightConstantValue;

                return new ComparerResult<TValue>(this, target, result, leftAnalyzerResult, ComparisonOperator, rightAnalyzerResult);
            }
        }

        /// <summary>
        /// Checks the specified target. This method is not supported.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>This method does not return a value.</returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        /// <remarks>
        /// <note type="inheritinfo">Derived classes should not implement this method. Instead, 
        ///     they should implement the <see cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget,TResult&gt;.Execute(System.Object,Vintasoft.Imaging.Processing.ProcessingState)"/> method that
        ///     in addition to the analysis result returns information about the analysis state.</note>
        /// </remarks>
        protected override bool Analyze(TTarget target)
        {
            // This analyzer produces its result only through Execute, which also reports operand
            // results; the plain boolean path is not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the name of comparison expression.
        /// </summary>
        /// <param name="leftAnalyzer">Analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <param name="comparisonOperator">Operator that determines how to compare 
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value">AnalyzerResults.Values</see> of 
        /// comparing analyzers.</param>
        /// <param name="rightAnalyzer"> Analyzer for comparison of its <see cref="Vintasoft.Imaging.Processing.Analyzers.AnalyzerResult&lt;TValue&gt;.Value"/>.</param>
        /// <returns>The name of comparing expression.</returns>
        private static string GetName(object leftAnalyzer, ComparisonOperator comparisonOperator, object rightAnalyzer)
        {
            // The operator name is upper-cased; a different separator string is used for equality
            // operators than for ordering operators.
            return string.Format(StringTable.ldf(), leftAnalyzer,
                comparisonOperator.ToString().ToUpper(),
                comparisonOperator == ComparisonOperator.Equal || comparisonOperator == ComparisonOperator.NotEqual ? StringTable.ldh() : StringTable.ldg(),
                rightAnalyzer);
        }

        #endregion

        #endregion
    }
}
