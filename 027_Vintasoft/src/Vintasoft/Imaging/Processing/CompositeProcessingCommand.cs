using System.Collections.Generic;

using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command that executes its nested commands one after another on the same target
    /// and gathers their results.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    public class CompositeProcessingCommand<TTarget> : CompoundProcessingCommand<TTarget>
    {

        #region Fields

        /// <summary>
        /// The name of processing command.
        /// </summary>
        string _name;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeProcessingCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of processing command.</param>
        /// <param name="commands">The nested commands.</param>
        public CompositeProcessingCommand(string name, IEnumerable<IProcessingCommand<TTarget>> commands)
            : base(commands)
        {
            _name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeProcessingCommand&lt;TTarget&gt;"/> class
        /// that has no name.
        /// </summary>
        /// <param name="commands">The nested commands.</param>
        public CompositeProcessingCommand(IEnumerable<IProcessingCommand<TTarget>> commands)
            : this(null, commands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeProcessingCommand&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of processing command.</param>
        /// <param name="commands">The nested commands.</param>
        public CompositeProcessingCommand(string name, params IProcessingCommand<TTarget>[] commands)
            : this(name, (IEnumerable<IProcessingCommand<TTarget>>)commands)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Executes the nested commands on the target.
        /// </summary>
        /// <param name="target">Target to process.</param>
        /// <param name="processingState">State of processing.</param>
        /// <returns>A composite result of the nested results, or null if no nested command gave a result.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            ExecuteCommands(target, ref results, processingState);
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }

        /// <summary>
        /// Returns a command for targets of type <typeparamref name="TTarget"/> that casts the target
        /// to <typeparamref name="TSourceTarget"/> and executes the specified commands on it.
        /// </summary>
        /// <param name="name">The name of the new command.</param>
        /// <param name="commands">Commands for targets of type <typeparamref name="TSourceTarget"/>.</param>
        public static IProcessingCommand<TTarget> ConvertTarget<TSourceTarget>(string name, params IProcessingCommand<TSourceTarget>[] commands)
        {
            return ProcessingHelper.ConvertTarget<TSourceTarget, TTarget>(name, new TargetTypeCast<TTarget, TSourceTarget>(), commands);
        }

        /// <summary>
        /// Returns a command for targets of type <typeparamref name="TTarget"/> that turns the target
        /// into a <typeparamref name="TSourceTarget"/> with <paramref name="targetConverter"/> and
        /// executes the specified commands on it.
        /// </summary>
        /// <param name="name">The name of the new command.</param>
        /// <param name="targetConverter">The analyzer that converts the target.</param>
        /// <param name="commands">Commands for targets of type <typeparamref name="TSourceTarget"/>.</param>
        public static IProcessingCommand<TTarget> ConvertTarget<TSourceTarget>(string name, Analyzer<TTarget, TSourceTarget> targetConverter, params IProcessingCommand<TSourceTarget>[] commands)
        {
            return ProcessingHelper.ConvertTarget<TSourceTarget, TTarget>(name, targetConverter, commands);
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Executes every nested command on the target and adds the results that are not null to
        /// <paramref name="results"/>, which is created on the first result.
        /// </summary>
        /// <param name="target">Target to process.</param>
        /// <param name="results">The collected results; stays null while no command gave a result.</param>
        /// <param name="processingState">State of processing.</param>
        protected void ExecuteCommands(TTarget target, ref ICollection<ProcessingResult> results, ProcessingState processingState)
        {
            foreach (IProcessingCommand<TTarget> command in Commands)
            {
                if (command == null)
                    continue;
                ProcessingResult result = command.Execute(target, processingState);
                if (result != null)
                {
                    if (results == null)
                        results = new List<ProcessingResult>();
                    results.Add(result);
                }
            }
        }

        /// <summary>
        /// Creates the result of this command from the nested results.
        /// </summary>
        /// <param name="target">The processed target.</param>
        /// <param name="results">The nested results.</param>
        protected ProcessingResult CreateCompositeResult(object target, ICollection<ProcessingResult> results)
        {
            return new CompositeProcessingResult(this, target, results);
        }

        #endregion

        #endregion

    }
}
