using System;

namespace Vintasoft.Imaging.ImageProcessing
{
    /// <summary>
    /// Represents the results of intermediate processing in the <see cref="ProcessingCommandBase"/> class.
    /// </summary>
    public class ProcessingCommandResult
    {


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCommandResult"/> class.
        /// </summary>
        public ProcessingCommandResult()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Combines the processing results.
        /// </summary>
        /// <param name="results">The processing results.</param>
        /// <returns>The combined processing result.</returns>
        public virtual ProcessingCommandResult Combine(ProcessingCommandResult[] results)
        {
            // The base class cannot combine results; subclasses that support combining must
            // override this.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Called when the processing progress changes.
        /// </summary>
        /// <param name="processedCount">The processed count.</param>
        /// <param name="totalCount">The total count.</param>
        internal virtual void OnProgress(int processedCount, int totalCount)
        {
        }

        #endregion

    }
}
