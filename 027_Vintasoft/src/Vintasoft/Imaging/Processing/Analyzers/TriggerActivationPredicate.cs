using System;

namespace Vintasoft.Imaging.Processing.Analyzers
{
    /// <summary>
    /// Predicate analyzer that executes processing commands on the target and is true when a
    /// trigger of the specified severity is activated by them.
    /// </summary>
    internal class TriggerActivationPredicate<TTarget> : PredicateAnalyzer<TTarget>
    {

        TriggerSeverity _severity;

        IProcessingCommand<TTarget>[] _commands;

        internal TriggerActivationPredicate(TriggerSeverity severity, IProcessingCommand<TTarget>[] commands)
            : base(null)
        {
            _severity = severity;
            _commands = commands;
        }

        public override bool IsMultithreadingSupported
        {
            get
            {
                foreach (IProcessingCommand<TTarget> command in _commands)
                    if (!command.IsMultithreadingSupported)
                        return false;
                return true;
            }
        }

        protected override bool Analyze(TTarget target)
        {
            // The commands run in a state of their own, so their activations are not reported to
            // the caller's state: the owner of this predicate reports them as one.
            bool activated = false;
            EventHandler<TriggerActivatedEventArgs> handler = delegate (object sender, TriggerActivatedEventArgs e)
            {
                if (e.Result.Severity == _severity)
                    activated = true;
            };
            using (ProcessingState processingState = new ProcessingState())
            {
                processingState.TriggerActivated += handler;
                foreach (IProcessingCommand<TTarget> command in _commands)
                {
                    ProcessingResult result = command.Execute(target, processingState);
                    if (result != null)
                        result.Dispose();
                }
            }
            return activated;
        }

    }
}
