using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command built from nested processing commands; it may modify the target if any
    /// nested command may, and supports multithreading if every nested command does.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    public abstract class CompoundProcessingCommand<TTarget> : ProcessingCommand<TTarget>
    {

        #region Fields

        /// <summary>
        /// The nested commands (a missing branch is a null item).
        /// </summary>
        IProcessingCommand<TTarget>[] _commands;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompoundProcessingCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="commands">The nested commands.</param>
        protected CompoundProcessingCommand(IEnumerable<IProcessingCommand<TTarget>> commands)
        {
            _commands = new List<IProcessingCommand<TTarget>>(commands).ToArray();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the nested commands.
        /// </summary>
        public IProcessingCommand<TTarget>[] Commands
        {
            get
            {
                return _commands;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any nested command can modify the target.
        /// </summary>
        public override bool CanModifyTarget
        {
            get
            {
                foreach (IProcessingCommand<TTarget> command in _commands)
                    if (command != null && command.CanModifyTarget)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether every nested command supports multithreading.
        /// </summary>
        public override bool IsMultithreadingSupported
        {
            get
            {
                foreach (IProcessingCommand<TTarget> command in _commands)
                    if (command != null && !command.IsMultithreadingSupported)
                        return false;
                return true;
            }
        }

        #endregion

    }
}
