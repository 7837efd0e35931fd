using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing command that verifies a target: it executes its commands on the target and
    /// records the triggers they activate; the target passes when no trigger is activated.
    /// </summary>
    /// <typeparam name="TTarget">Type of processing target.</typeparam>
    public class VerificationProfile<TTarget> : ProcessingCommand<TTarget>
    {

        #region Fields

        string _name;

        IEnumerable<IProcessingCommand<TTarget>> _commands;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationProfile&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of verification profile.</param>
        /// <param name="commands">The verification commands.</param>
        public VerificationProfile(string name, params IProcessingCommand<TTarget>[] commands)
            : this(name, (IEnumerable<IProcessingCommand<TTarget>>)commands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationProfile&lt;TTarget&gt;"/> class.
        /// </summary>
        /// <param name="name">The name of verification profile.</param>
        /// <param name="commands">The verification commands; the collection is read at each
        /// verification, so commands added to it later are executed too.</param>
        public VerificationProfile(string name, IEnumerable<IProcessingCommand<TTarget>> commands)
        {
            _name = name;
            _commands = commands;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of verification profile.
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the verification reports its progress, one step for each
        /// verification command, to the progress controller of processing state.
        /// </summary>
        protected virtual bool HasProgress
        {
            get
            {
                return true;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Verifies the target.
        /// </summary>
        public override ProcessingResult Execute(TTarget target, ProcessingState processingState)
        {
            return Verify(target, processingState);
        }

        /// <summary>
        /// Verifies the target.
        /// </summary>
        /// <param name="target">The target to verify.</param>
        /// <param name="processingState">The processing state; when it throws on activated triggers,
        /// the verification stops at the first such trigger.</param>
        /// <returns>The verification result.</returns>
        public VerificationProfileResult Verify(TTarget target, ProcessingState processingState)
        {
            List<ProcessingResult> results = new List<ProcessingResult>();
            List<TriggerActivationResult> activatedTriggers = new List<TriggerActivationResult>();
            ExecuteCommands(this, new List<IProcessingCommand<TTarget>>(_commands), HasProgress, null, target, processingState, results, activatedTriggers);
            return new VerificationProfileResult(this, target, results, activatedTriggers);
        }

        /// <summary>
        /// Executes the commands of a profile on the target one by one, collecting their results and
        /// the triggers they activate.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="commands">The commands.</param>
        /// <param name="hasProgress">Whether the progress is reported, one step for each command.</param>
        /// <param name="progressStepsWeight">The weights of the steps, or <b>null</b> for equal steps.</param>
        /// <param name="target">The target.</param>
        /// <param name="processingState">The processing state; when it throws on activated triggers,
        /// the execution stops at the first such trigger.</param>
        /// <param name="results">The list the results are added to.</param>
        /// <param name="activatedTriggers">The list the activated triggers are added to.</param>
        public static void ExecuteCommands(IProcessingCommandInfo profile, IList<IProcessingCommand<TTarget>> commands,
            bool hasProgress, float[] progressStepsWeight, TTarget target, ProcessingState processingState,
            List<ProcessingResult> results, List<TriggerActivationResult> activatedTriggers)
        {
            EventHandler<TriggerActivatedEventArgs> handler = delegate (object sender, TriggerActivatedEventArgs e)
            {
                lock (activatedTriggers)
                    activatedTriggers.Add(e.Result);
            };
            processingState.TriggerActivated += handler;
            if (hasProgress)
                processingState.ProgressController.Start(profile.Name, commands.Count, profile);
            try
            {
                for (int i = 0; i < commands.Count; i++)
                {
                    ProcessingResult result = commands[i].Execute(target, processingState);
                    if (result != null)
                        results.Add(result);
                    double stepWeight = progressStepsWeight != null && i < progressStepsWeight.Length ? progressStepsWeight[i] : 1.0;
                    if (hasProgress && !processingState.ProgressController.Next(stepWeight, true))
                        break;
                }
            }
            catch (TriggerActivationException ex)
            {
                // The exception is thrown instead of the event, so its trigger is recorded here.
                activatedTriggers.Add(ex.Result);
            }
            finally
            {
                processingState.TriggerActivated -= handler;
                if (hasProgress)
                    processingState.ProgressController.Finish();
            }
        }

        #endregion

    }
}
