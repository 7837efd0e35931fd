namespace Vintasoft.Imaging.Processing
{
    using ColorConversion;

    /// <summary>
    /// Represents the result of processing that changed the processing target.
    /// </summary>
    public class ProcessingTargetChangedResult : ProcessingResult
    {

        #region Constructors

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="Vintasoft.Imaging.Processing.ProcessingTargetChangedResult"/> class.
        /// </summary>
        /// <param name="processingCommand">The processing command that changed the target.</param>
        /// <param name="target">The changed target.</param>
        public ProcessingTargetChangedResult(IProcessingCommandInfo processingCommand, object target)
            : base(processingCommand, target)
        {
        }

        #endregion

        #endregion



        #region Properties

        #region Public

        /// <summary>
        /// Gets the description of processing result.
        /// </summary>
        public override string Description
        {
            get
            {
                // The description names only the command, not the target or the new value.
                return string.Format(StringTable.ldn(), ProcessingCommand);
            }
        }

        #endregion

        #endregion
    }
}
