using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Runs an analyzer on each target it is given and collects the distinct analysis values in the
    /// processing state, where <see cref="CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;"/>
    /// reads them (cached under this collector and its <see cref="Analyzer"/>).
    /// </summary>
    /// <typeparam name="TTarget">Type of analyzed target.</typeparam>
    /// <typeparam name="TValue">Type of collected value.</typeparam>
    public class AnalyzerResultCollector<TTarget, TValue> : ProcessingCommand<TTarget>
    {

        #region Fields

        /// <summary>
        /// The name of collector.
        /// </summary>
        string _name;

        /// <summary>
        /// The analyzer whose values are collected.
        /// </summary>
        Analyzer<TTarget, TValue> _analyzer;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyzerResultCollector&lt;TTarget, TValue&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of collector.</param>
        /// <param name="analyzer">The analyzer whose values are collected.</param>
        public AnalyzerResultCollector(string name, Analyzer<TTarget, TValue> analyzer)
        {
            _name = name;
            _analyzer = analyzer;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of collector.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the analyzer whose values are collected.
        /// </summary>
        public Analyzer<TTarget, TValue> Analyzer
        {
            get
            {
                return _analyzer;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Analyzes the target and adds the analysis value to the values collected in the state.
        /// </summary>
        /// <param name="target">Target to analyze.</param>
        /// <param name="processingState">State of processing, which holds the collected values.</param>
        /// <returns>The analyzer result, or null if nothing was collected from the target.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            if (!_analyzer.CanApplyTo(target))
                return null;
            AnalyzerResult<TValue> result = (AnalyzerResult<TValue>)_analyzer.Execute(target, processingState);
            if (result == null)
                return null;

            lock (this)
            {
                ProcessingResult cachedResult;
                Dictionary<TValue, bool> values;
                if (processingState.TryGetCachedResult(this, _analyzer, out cachedResult))
                {
                    values = ((AnalyzerResult<Dictionary<TValue, bool>>)cachedResult).Value;
                }
                else
                {
                    values = new Dictionary<TValue, bool>();
                    processingState.SetCachedResult(this, _analyzer, new AnalyzerResult<Dictionary<TValue, bool>>(this, _analyzer, values));
                }
                values[result.Value] = true;
            }
            return result;
        }

        #endregion

    }
}
