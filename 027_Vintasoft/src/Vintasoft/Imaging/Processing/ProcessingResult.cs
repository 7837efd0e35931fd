using System;


namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Presents the result of execution of processing command.
    /// </summary>
    [Serializable]
    public class ProcessingResult : IDisposable
    {
        #region Fields

        /// <summary>
        /// Processing command.
        /// </summary>
        IProcessingCommandInfo _processingCommand;

        /// <summary>
        /// Target object that was processed.
        /// </summary>
        object _target;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingResult"/> class.
        /// </summary>
        /// <param name="processingCommand">Processing command.</param>
        /// <param name="target">Target object that was processed.</param>
        public ProcessingResult(IProcessingCommandInfo processingCommand, object target)
        {
            // Neither argument is checked for null; Description and ToString depend on the command
            // being set.
            _processingCommand = processingCommand;
            _target = target;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the processing command for which this result was created.
        /// </summary>
        public IProcessingCommandInfo ProcessingCommand
        {
            get
            {
                return _processingCommand;
            }
        }

        /// <summary>
        /// Gets the processing target.
        /// </summary>
        public object Target
        {
            get
            {
                return _target;
            }
        }

        /// <summary>
        /// Gets the description that describes execution result.
        /// </summary>
        public virtual string Description
        {
            get
            {
                // This throws NullReferenceException when the result was created without a
                // command.
                return ProcessingCommand.Name;
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Returns a string that represents processing result.
        /// </summary>
        public override string ToString()
        {
            // ToString returns whatever Description gives, so a subclass that overrides
            // Description changes both.
            return Description;
        }

        /// <summary>
        /// Performs additional user-defined releasing or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
