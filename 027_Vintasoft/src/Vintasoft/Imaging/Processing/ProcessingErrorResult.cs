using System;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Result of a processing command that failed with an exception.
    /// </summary>
    public class ProcessingErrorResult : ProcessingResult
    {

        #region Fields

        Exception _exception;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingErrorResult"/> class.
        /// </summary>
        /// <param name="processingCommand">The processing command that failed.</param>
        /// <param name="target">The target of processing command.</param>
        /// <param name="exception">The exception of processing command.</param>
        public ProcessingErrorResult(IProcessingCommandInfo processingCommand, object target, Exception exception)
            : base(processingCommand, target)
        {
            _exception = exception;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the exception of processing command.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }

        /// <summary>
        /// Gets the description of the result: the message of the exception.
        /// </summary>
        public override string Description
        {
            get
            {
                return _exception.Message;
            }
        }

        #endregion

    }
}
