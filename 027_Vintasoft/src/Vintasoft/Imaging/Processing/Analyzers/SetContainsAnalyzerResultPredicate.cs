namespace Vintasoft.Imaging.Processing.Analyzers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using ColorConversion;
    /// <summary>
    /// An analyzer that reports whether specified reference set contains the result
    /// of analysis which would be performed with specified analyzer.
    /// </summary>
    /// <typeparam name="TTarget">Type of target analyzed by
    /// <see cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;"/>.</typeparam>
    /// <typeparam name="TValue">Type of reference set items.</typeparam>
    public class SetContainsAnalyzerResultPredicate<TTarget, TValue> : PredicateAnalyzer<TTarget>, ISetContainsAnalyzerResultPredicateInfo
    {
        #region Fields
        #region Private

        /// <summary>
        /// Dictionary of <paramref name="referenceSet"/>.
        /// </summary>
        private Dictionary<TValue, bool> referenceDictionary;

        /// <summary>
        /// Determines if <paramref name="referenceSet"/> has items with null reference.
        /// </summary>
        private bool referenceContainsNull;

        /// <summary>
        /// Root analyzer.
        /// </summary>
        private Analyzer<TTarget, TValue> analyzer;

        /// <summary>
        /// The set of reference items.
        /// </summary>
        private IEnumerable<TValue> referenceSet;

        #endregion

        #endregion
        #region Constructors
        #region Public

        /// <summary>
        /// Constructs an instance of
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of analyzer.</param>
        /// <param name="analyzer">The analyzer that returns analysis results that should be compared
        /// with items of <paramref name="referenceSet"/>.</param>
        /// <param name="referenceSet">The set of reference items.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="analyzer"/> is null or <paramref name="referenceSet"/>
        /// is null.
        /// </exception>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.ReferenceSet" />
        public SetContainsAnalyzerResultPredicate(
            string name, Analyzer<TTarget, TValue> analyzer, IEnumerable<TValue> referenceSet)
            : base(name)
        {
            if (analyzer == null)
                throw new ArgumentNullException(StringTable.ldd());
            if (referenceSet == null)
                throw new ArgumentNullException(StringTable.lde());

            this.analyzer = analyzer;
            this.referenceSet = referenceSet;

            // The reference set is read once, here, into a dictionary; later changes to a mutable
            // source collection are not reflected in lookups.
            this.referenceDictionary = new Dictionary<TValue, bool>();
            this.referenceContainsNull = false;
            // Dictionary keys cannot be null, so null items are tracked by a flag; duplicate items
            // collapse into one key.
            foreach (TValue reference in this.ReferenceSet)
            {
                if (reference == null)
                    this.referenceContainsNull = true;
                else
                    this.referenceDictionary[reference] = true;
            }
        }

        /// <summary>
        /// Constructs an instance of
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="analyzer">The analyzer that returns analysis results that should be compared
        /// with items of <paramref name="referenceSet"/>.</param>
        /// <param name="referenceSet">The set of reference items.</param>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.ReferenceSet" />
        public SetContainsAnalyzerResultPredicate(
            Analyzer<TTarget, TValue> analyzer, IEnumerable<TValue> referenceSet)
            : this(string.Format(StringTable.ldc(), analyzer.Name, GetCollectionInfo(referenceSet)),
            analyzer, referenceSet)
        {
        }

        /// <summary>
        /// Constructs an instance of
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of analyzer.</param>
        /// <param name="analyzer">The analyzer that returns analysis results that should be compared
        /// with items of <paramref name="referenceSet"/>.</param>
        /// <param name="referenceSet">The set of reference items.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="analyzer"/> is null or <paramref name="referenceSet"/>
        /// is null.
        /// </exception>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.ReferenceSet" />
        public SetContainsAnalyzerResultPredicate(
            string name, Analyzer<TTarget, TValue> analyzer, params TValue[] referenceSet)
            : this(name, analyzer, (IEnumerable<TValue>)referenceSet)
        {
        }

        /// <summary>
        /// Constructs an instance of
        /// <see cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="analyzer">The analyzer that returns analysis results that should be compared
        /// with items of <paramref name="referenceSet"/>.</param>
        /// <param name="referenceSet">The set of reference items.</param>
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.Analyzer" />
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.SetContainsAnalyzerResultPredicate&lt;TTarget, TValue&gt;.ReferenceSet" />
        public SetContainsAnalyzerResultPredicate(
            Analyzer<TTarget, TValue> analyzer, params TValue[] referenceSet)
            : this(analyzer, (IEnumerable<TValue>)referenceSet)
        {
        }

        #endregion

        #endregion
        #region Properties
        #region Public

        /// <summary>
        /// Gets the analyzer.
        /// </summary>
        [Browsable(false)]
        public Analyzer<TTarget, TValue> Analyzer
        {
            get
            {
                return analyzer;
            }
        }

        /// <summary>
        /// Gets the reference items set.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<TValue> ReferenceSet
        {
            get
            {
                return referenceSet;
            }
        }

        #endregion
        #region Private

        /// <summary>
        /// Gets the analyzer of target.
        /// </summary>
        IProcessingCommandInfo ISetContainsAnalyzerResultPredicateInfo.Analyzer
        {
            get
            {
                return this.Analyzer;
            }
        }

        /// <summary>
        /// Gets the reference items set.
        /// </summary>
        System.Collections.IEnumerable ISetContainsAnalyzerResultPredicateInfo.ReferenceSet
        {
            get
            {
                return this.ReferenceSet;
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
        /// <seealso cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget,TResult&gt;.Execute(System.Object,System.Object)" />
        public override bool CanApplyTo(TTarget target)
        {
            return this.Analyzer.CanApplyTo(target);
        }

        /// <summary>
        /// Executes the analyzer with the specified target.
        /// </summary>
        /// <param name="target">The analyzed target.</param>
        /// <param name="processingState">The state of processing.</param>
        /// <returns>The analysis result (or null if target cannot be analyzed).</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!this.Analyzer.CanApplyTo(target))
                return null;

            AnalyzerResult<TValue> analyzerResult = (AnalyzerResult<TValue>)this.Analyzer.Execute(target, processingState);

            if (analyzerResult == null)
                return null;

            TValue value = analyzerResult.Value;

            bool result = false;
            // A null analysis value matches only if the reference set contained a null item.
            if (value == null)
            {
                result = this.referenceContainsNull;
            }
            else
            {
                // Matching uses the default equality comparer of TValue.
                result = this.referenceDictionary.ContainsKey(value);
            }

            // When predicate results are kept, the inner result is stored as a child and not
            // disposed.
            if (processingState.StorePredicateResults)
                return new CompoundAnalyzerResult<bool>(this, target, result, new ProcessingResult[] { analyzerResult });

            // Disposed only on the path where nothing keeps a reference to it.
            analyzerResult.Dispose();

            return new AnalyzerResult<bool>(this, target, result);
        }

        /// <summary>
        /// Checks the specified target. This method is not supported.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>This method does not return a value.</returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        /// <remarks>
        /// <note type="inheritinfo">Derived classes should not implement this method. Instead,
        /// they should implement the <see cref="Vintasoft.Imaging.Processing.Analyzers.Analyzer&lt;TTarget,TResult&gt;.Execute(System.Object,Vintasoft.Imaging.Processing.ProcessingState)"/> method that
        /// in addition to the analysis result returns information about the analysis state.</note>
        /// </remarks>
        protected sealed override bool Analyze(TTarget target)
        {
            // Sealed so derived classes cannot bring back the plain boolean path; results come
            // only from Execute.
            throw new NotSupportedException();
        }

        #endregion

        #region Private

        /// <summary>
        /// Gets the collection information.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>The collection information.</returns>
        private static string GetCollectionInfo(IEnumerable<TValue> collection)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(StringTable.lda());

            bool firstItem = true;
            foreach (TValue item in collection)
            {
                if (!firstItem)
                    sb.Append(StringTable.kwk());
                // Null items add no text between separators, e.g. items 1, null, 2 give three
                // entries with an empty middle one.
                if (item != null)
                    sb.Append(item.ToString());

                firstItem = false;
            }

            sb.Append(StringTable.ldb());

            return sb.ToString();
        }

        #endregion

        #endregion

    }
}
