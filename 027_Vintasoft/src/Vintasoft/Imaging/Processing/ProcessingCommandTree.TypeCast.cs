using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    public partial class ProcessingCommandTree<TTarget>
    {
        /// <summary>
        /// Adds to <paramref name="result"/> one command, which casts its target to
        /// <typeparamref name="TSourceTarget"/> and executes the commands for that type,
        /// when <paramref name="processingCommands"/> hold such commands.
        /// </summary>
        /// <param name="name">The name of the added command.</param>
        /// <param name="processingCommands">The processing commands.</param>
        /// <param name="result">The list the command is added to.</param>
        protected static void AddCommandWithTypeCast<TSourceTarget, TDestTarget>(string name,
            IEnumerable<IProcessingCommandInfo> processingCommands, List<IProcessingCommand<TDestTarget>> result)
        {
            List<IProcessingCommand<TSourceTarget>> commands = GetCommands<TSourceTarget>(processingCommands);
            if (commands.Count > 0)
                result.Add(CompositeProcessingCommand<TDestTarget>.ConvertTarget<TSourceTarget>(name, commands.ToArray()));
        }
    }
}
