namespace Vintasoft.Imaging.Processing.Analyzers
{
    using System;
    using System.Collections.Generic;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Processing;
    using ColorConversion;

    /// <summary>
    /// Represents the processing command that processing the first collected analyzer result.
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    /// <typeparam name="TCollectorTarget">Type of object from witch the analyzer results are collected.</typeparam>
    /// <typeparam name="TValue">Type of value, analyzer result.</typeparam>
    public class CollectedAnalyzerResultExecutor<TTarget, TCollectorTarget, TValue> : CompositeProcessingCommand<IEnumerable<TValue>>, IProcessingCommand<TTarget>, ICollectedResultExecutor
    {

        #region Fields

        /// <summary>
        /// Analyzer result collector.
        /// </summary>
        private AnalyzerResultCollector<TCollectorTarget, TValue> resultCollector;

        /// <summary>
        /// The collection index.
        /// </summary>
        private int collectorResultIndex;

        #endregion



        #region Constructors

        #region Public

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="resultCollector">The result collector which contains <paramref name="commands"/>.</param>
        /// <param name="commands">Collection of commands, that should be applied to target of this class.</param>
        /// <remarks>This constructor generates name of new instance in form "<b>CollectedAnalyzerResultExecutor(<i>resultCollector</i>)</b>".</remarks>
        public CollectedAnalyzerResultExecutor(AnalyzerResultCollector<TCollectorTarget, TValue> resultCollector,
            params IProcessingCommand<IEnumerable<TValue>>[] commands)
            : this(string.Format(StringTable.ldt(), resultCollector), resultCollector, commands)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Vintasoft.Imaging.Processing.Analyzers.CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of result collector.</param>
        /// <param name="resultCollector">The result collector which contains <paramref name="commands"/>.</param>
        /// <param name="commands">Collection of commands, that should be applied to target of this class.</param>
        public CollectedAnalyzerResultExecutor(string name, AnalyzerResultCollector<TCollectorTarget, TValue> resultCollector,
            params IProcessingCommand<IEnumerable<TValue>>[] commands)
            : base(name, commands)
        {
            this.resultCollector = resultCollector;
        }

        #endregion

        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the result collector which contains <see cref="Vintasoft.Imaging.Processing.Analyzers.CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;.Commands"/>.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public AnalyzerResultCollector<TCollectorTarget, TValue> ResultCollector
        {
            get
            {
                return resultCollector;
            }
        }

        IProcessingCommandInfo ICollectedResultExecutor.ResultCollector
        {
            get
            {
                return resultCollector;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the executor supports concurrent execution
        ///     and entry of the same executor instance.
        /// </summary>
        /// <returns>
        ///     <b>True</b> if the executor supports concurrent execution and entry
        ///     of the same executor instance; otherwise, <b>false</b>.
        /// </returns>
        public override bool IsMultithreadingSupported
        {
            get
            {
                return resultCollector.IsMultithreadingSupported;
            }
        }

        /// <summary>
        /// Gets or sets the collection index.
        /// </summary>
        internal int CollectionIndex
        {
            get
            {
                return collectorResultIndex;
            }
            set
            {
                collectorResultIndex = value;
            }
        }

        #endregion

        #endregion



        #region Methods

        #region Public

        /// <summary>
        /// Executes the <see cref="Vintasoft.Imaging.Processing.Analyzers.CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;.ResultCollector"/>, which returns first collected analyzer result.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns><see cref="Vintasoft.Imaging.Processing.ProcessingResult"/> object with first collected analyzer result on success and a <b>null</b> reference otherwise.</returns>
        public ProcessingResult Execute(TTarget target,
            ProcessingState processingState)
        {
            // Runs the nested commands on the keys of the collector's cached dictionary rather
            // than running the collector again.
            ProcessingResult processingResult;
            IEnumerable<TValue> results;
            // The result is looked up under the collector and its analyzer; when nothing is
            // cached, the commands still run, but on an empty sequence.
            if (processingState.TryGetCachedResult(resultCollector, resultCollector.Analyzer,
                out processingResult) == true)
            {
                // The cached result is assumed to be a dictionary keyed by collected value; any
                // other result type throws InvalidCastException here.
                AnalyzerResult<Dictionary<TValue, bool>> result = (AnalyzerResult<Dictionary<TValue, bool>>)processingResult;
                // Dictionary keys are distinct, so a value collected twice is processed once, and
                // key order is not guaranteed to match collection order.
                results = result.Value.Keys;
            }
            else
            {
                // An empty array keeps the commands' input non-null when no result has been
                // cached.
                results = new TValue[0];
            }

            // ExecuteCommands is expected to leave this null when no command produced a result,
            // which the null check below relies on.
            ICollection<ProcessingResult> results1 = null;
            ExecuteCommands(results, ref results1, processingState);

            // if processing of all analyzers results failed, return null
            if (results1 == null)
                return null;

            // The composite result is reported against the original target, not against the
            // collected values.
            return CreateCompositeResult(target, results1);
        }

        #endregion

        #endregion
    }
}
