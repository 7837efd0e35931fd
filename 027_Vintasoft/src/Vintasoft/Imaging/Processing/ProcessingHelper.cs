using Vintasoft.Imaging.Processing.Analyzers;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Builds processing commands from other commands.
    /// </summary>
    public static class ProcessingHelper
    {

        /// <summary>
        /// Returns a command for targets of type <typeparamref name="TDestTarget"/> that turns the
        /// target into a <typeparamref name="TTarget"/> with <paramref name="targetConverter"/>
        /// and executes <paramref name="commands"/> on it.
        /// </summary>
        /// <param name="name">The name of the new command.</param>
        /// <param name="targetConverter">The analyzer that converts the target.</param>
        /// <param name="commands">Commands for targets of type <typeparamref name="TTarget"/>.</param>
        public static IProcessingCommand<TDestTarget> ConvertTarget<TTarget, TDestTarget>(
            string name,
            Analyzer<TDestTarget, TTarget> targetConverter,
            IProcessingCommand<TTarget>[] commands)
        {
            return new ValueProcessing<TDestTarget, TTarget>(name, targetConverter,
                new CompositeProcessingCommand<TTarget>(name, commands));
        }

    }
}
