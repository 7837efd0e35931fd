using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command that builds, from a set of processing commands for targets of any type,
    /// the commands that reach those targets from a target of type <typeparamref name="TTarget"/>,
    /// and executes them.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    /// <remarks>
    /// A command that executes commands on collected analyzer results
    /// (<see cref="Vintasoft.Imaging.Processing.Analyzers.CollectedAnalyzerResultExecutor&lt;TTarget, TCollectorTarget, TValue&gt;"/>)
    /// contributes its collector to the built commands and is itself executed after them, when
    /// the results are collected.
    /// </remarks>
    public partial class ProcessingCommandTree<TTarget> : ProcessingCommand<TTarget>, IProcessingCommandTreeInfo
    {

        #region Fields

        string _name;

        IProcessingCommandInfo[] _processingTreeNodes;

        List<IProcessingCommand<TTarget>> _processingTree;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCommandTree&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of processing command tree.</param>
        /// <param name="processingCommands">The processing commands of the tree.</param>
        public ProcessingCommandTree(string name, IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            _name = name;
            _processingTreeNodes = new List<IProcessingCommandInfo>(processingCommands).ToArray();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command tree.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets the processing commands of the tree.
        /// </summary>
        public IEnumerable<IProcessingCommandInfo> ProcessingTreeNodes
        {
            get
            {
                return _processingTreeNodes;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Returns the commands for targets of type <typeparamref name="TTarget"/> that are built
        /// from the specified processing commands.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        public virtual List<IProcessingCommand<TTarget>> BuildProcessingTree(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            return GetCommands<TTarget>(processingCommands);
        }

        /// <summary>
        /// Returns a value indicating whether the tree can execute the specified processing command.
        /// </summary>
        /// <param name="processingCommand">The processing command.</param>
        public virtual bool GetIsProcessingCommandSupported(IProcessingCommandInfo processingCommand)
        {
            return processingCommand is IProcessingCommand<TTarget>;
        }

        /// <summary>
        /// Executes the built commands on the target one after another, then the commands that
        /// execute on collected analyzer results.
        /// </summary>
        /// <returns>A composite result of the nested results, or null if no nested command gave a result.</returns>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            List<IProcessingCommand<TTarget>> commands;
            lock (_processingTreeNodes)
            {
                if (_processingTree == null)
                    _processingTree = BuildProcessingTree(_processingTreeNodes);
                commands = _processingTree;
            }
            List<IProcessingCommand<TTarget>> collectedResultExecutors = new List<IProcessingCommand<TTarget>>();
            foreach (IProcessingCommandInfo node in _processingTreeNodes)
                if (node is ICollectedResultExecutor && node is IProcessingCommand<TTarget>)
                    collectedResultExecutors.Add((IProcessingCommand<TTarget>)node);

            // Each built command is one progress step; the weights of the steps, if given, say how
            // much each step counts.
            float[] progressStepsWeight = GetProgressStepsWeight();
            List<ProcessingResult> results = new List<ProcessingResult>();
            processingState.ProgressController.Start(Name, commands.Count, this);
            try
            {
                for (int i = 0; i < commands.Count; i++)
                {
                    ProcessingResult result = commands[i].Execute(target, processingState);
                    if (result != null)
                        results.Add(result);
                    double stepWeight = progressStepsWeight != null && i < progressStepsWeight.Length ? progressStepsWeight[i] : 1.0;
                    if (!processingState.ProgressController.Next(stepWeight, true))
                        return CreateResult(target, results);
                }
            }
            finally
            {
                processingState.ProgressController.Finish();
            }

            foreach (IProcessingCommand<TTarget> executor in collectedResultExecutors)
            {
                ProcessingResult result = executor.Execute(target, processingState);
                if (result != null)
                    results.Add(result);
            }
            return CreateResult(target, results);
        }

        #endregion


        #region PROTECTED

        /// <summary>
        /// Returns the weights of progress steps, one for each built command, or null if every step
        /// has the weight 1.
        /// </summary>
        protected virtual float[] GetProgressStepsWeight()
        {
            return null;
        }

        /// <summary>
        /// Returns the processing commands for targets of type <typeparamref name="TCommandTarget"/>:
        /// the commands of that target type and the result collectors of that target type; the
        /// commands that execute on collected results are left out, they are executed after the tree.
        /// </summary>
        /// <param name="processingCommands">The processing commands.</param>
        protected static List<IProcessingCommand<TCommandTarget>> GetCommands<TCommandTarget>(IEnumerable<IProcessingCommandInfo> processingCommands)
        {
            List<IProcessingCommand<TCommandTarget>> result = new List<IProcessingCommand<TCommandTarget>>();
            foreach (IProcessingCommandInfo processingCommand in processingCommands)
            {
                ICollectedResultExecutor executor = processingCommand as ICollectedResultExecutor;
                if (executor != null)
                {
                    IProcessingCommand<TCommandTarget> collector = executor.ResultCollector as IProcessingCommand<TCommandTarget>;
                    if (collector != null && !result.Contains(collector))
                        result.Add(collector);
                }
                else if (processingCommand is IProcessingCommand<TCommandTarget>)
                {
                    result.Add((IProcessingCommand<TCommandTarget>)processingCommand);
                }
            }
            return result;
        }

        #endregion


        #region PRIVATE

        ProcessingResult CreateResult(TTarget target, List<ProcessingResult> results)
        {
            if (results.Count == 0)
                return null;
            return new CompositeProcessingResult(this, target, results);
        }

        #endregion

        #endregion

    }

    /// <summary>
    /// A command that executes commands on the results gathered by a result collector.
    /// </summary>
    internal interface ICollectedResultExecutor
    {
        /// <summary>
        /// Gets the result collector.
        /// </summary>
        IProcessingCommandInfo ResultCollector { get; }
    }
}
