using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Result of a command that ran several commands: holds their results.
    /// </summary>
    public class CompositeProcessingResult : ProcessingResult
    {

        #region Fields

        /// <summary>
        /// The results of the nested commands.
        /// </summary>
        ICollection<ProcessingResult> _results;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeProcessingResult"/> class.
        /// </summary>
        /// <param name="processingCommand">The command that ran the nested commands.</param>
        /// <param name="target">The processed target.</param>
        /// <param name="results">The results of the nested commands.</param>
        public CompositeProcessingResult(IProcessingCommandInfo processingCommand, object target, ICollection<ProcessingResult> results)
            : base(processingCommand, target)
        {
            _results = results;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the nested results.
        /// </summary>
        internal ICollection<ProcessingResult> Results
        {
            get
            {
                return _results;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Disposes the results of the nested commands.
        /// </summary>
        public override void Dispose()
        {
            if (_results != null)
                foreach (ProcessingResult result in _results)
                    if (result != null)
                        result.Dispose();
        }

        #endregion

    }
}
