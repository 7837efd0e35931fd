using System;
using System.ComponentModel;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command.
    /// </summary>
    public abstract class ProcessingCommand<TTarget> : IProcessingCommand<TTarget>, IProcessingCommandInfo
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        protected ProcessingCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the  name of processing command.
        /// </summary>
        /// <value>The  name of processing command.</value>
        [Description("The name of processing command.")]
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this processing command supports multithreading.
        /// </summary>
        /// <value>
        /// <b>True</b> - this processing command supports multithreading;
        /// <br />
        /// <b>false</b> - multithreading execution of this processing command is not supported.
        /// </value>
        [Description("A value indicating whether this processing command supports multithreading.")]
        [DefaultValue(true)]
        public virtual bool IsMultithreadingSupported
        {
            // Derived commands that cannot run concurrently must override this to return false.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this processing command can modify target object.
        /// </summary>
        /// <value>
        /// <b>True</b> - this processing command can modify target object;
        /// <br />
        /// <b>false</b> - this processing command does not modify target object.
        /// </value>
        [Description("A value indicating whether this processing command can modify target object.")]
        [DefaultValue(true)]
        public virtual bool CanModifyTarget
        {
            // Defaults to true; Analyzer overrides it to false because it only reads its target.
            get { return true; }
        }

        /// <summary>
        /// Gets the type of the target of processing command.
        /// </summary>
        /// <value>The type of the target of processing command.</value>
        [Description("The type of the target of processing command.")]
        public Type TargetType
        {
            // Reports the generic argument, not the runtime type of any particular target.
            get { return typeof(TTarget); }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns a value indicating whether this processing command supports
        /// the specified target object.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>
        /// <b>True</b> - this processing command supports the specified target;
        /// <br />
        /// <b>false</b> - this processing command does not support specified target.
        /// </returns>
        public virtual bool CanApplyTo(TTarget target)
        {
            // Base accepts any target; overrides narrow it, and TryAnalyze checks this before
            // executing.
            return true;
        }

        /// <summary>
        /// Executes processing command with default <see cref="ProcessingState"/>.
        /// </summary>
        /// <param name="target">Target for processing command.</param>
        /// <returns>Result of processing command execution.</returns>
        public ProcessingResult Execute(TTarget target)
        {
            // A fresh state is disposed on return, so any results it cached are disposed too; the
            // returned result is not one of them unless a command cached it.
            using (ProcessingState processingState = new ProcessingState())
            {
                return Execute(target, processingState);
            }
        }

        /// <summary>
        /// Executes processing command.
        /// </summary>
        /// <param name="target">Target for command execution.</param>
        /// <param name="processingState">Processing state that is shared between processing commands when they are executed.</param>
        /// <returns>Result of processing command execution.</returns>
        public abstract ProcessingResult Execute(TTarget target, ProcessingState processingState);

        /// <summary>
        /// Returns the name of processing command.
        /// </summary>
        /// <returns>The name of processing command.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        #region Convert processing command

        /// <summary>
        /// Converts type of <see cref="IProcessingCommand&lt;TTarget&gt;"/> target.
        /// </summary>
        /// <param name="targetConverter">A processing command that converts target type.</param>
        /// <returns>Processing command with new target type.</returns>
        public IProcessingCommand<TDestTarget> ConvertTarget<TDestTarget>(Vintasoft.Imaging.Processing.Analyzers.Analyzer<TDestTarget, TTarget> targetConverter)
        {
            // The wrapped command keeps this command's name; the converter turns a TDestTarget
            // into the TTarget this command expects.
            return ProcessingHelper.ConvertTarget<TTarget, TDestTarget>(this.Name, targetConverter, new IProcessingCommand<TTarget>[] { this });
        }

        /// <summary>
        /// Converts type of <see cref="IProcessingCommand&lt;TTarget&gt;"/> target.
        /// </summary>
        /// <returns>Processing command with new target type.</returns>
        public IProcessingCommand<TDestTarget> ConvertTarget<TDestTarget>()
        {
            // Uses a plain type cast as the converter, so it only works for targets whose runtime
            // type is already TTarget.
            return ConvertTarget<TDestTarget>(new Vintasoft.Imaging.Processing.Analyzers.TargetTypeCast<TDestTarget, TTarget>());
        }

        #endregion

        #endregion//Methods

    }
}
