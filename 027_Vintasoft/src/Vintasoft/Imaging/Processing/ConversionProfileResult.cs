using System;
using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Result of a conversion: the results of the conversion commands and the triggers that were
    /// activated; the conversion is successful when no command failed and no trigger was activated.
    /// </summary>
    public class ConversionProfileResult : CompositeProcessingResult
    {

        #region Fields

        ICollection<TriggerActivationResult> _activatedTriggers;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionProfileResult"/> class.
        /// </summary>
        /// <param name="conversionProfile">The conversion profile.</param>
        /// <param name="target">The converted target.</param>
        /// <param name="results">The results of the conversion commands.</param>
        /// <param name="activatedTriggers">The triggers that were activated.</param>
        public ConversionProfileResult(IProcessingCommandInfo conversionProfile, object target,
            ICollection<ProcessingResult> results, ICollection<TriggerActivationResult> activatedTriggers)
            : base(conversionProfile, target, results)
        {
            _activatedTriggers = activatedTriggers;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the conversion is successful.
        /// </summary>
        public bool IsSuccessful
        {
            get
            {
                return _activatedTriggers.Count == 0 && FindError(Results) == null;
            }
        }

        /// <summary>
        /// Gets the activated triggers, grouped by the trigger that was activated.
        /// </summary>
        public Dictionary<IProcessingCommandInfo, List<TriggerActivationResult>> ActivatedTriggers
        {
            get
            {
                Dictionary<IProcessingCommandInfo, List<TriggerActivationResult>> triggers =
                    new Dictionary<IProcessingCommandInfo, List<TriggerActivationResult>>();
                foreach (TriggerActivationResult activatedTrigger in _activatedTriggers)
                {
                    List<TriggerActivationResult> list;
                    if (!triggers.TryGetValue(activatedTrigger.ProcessingCommand, out list))
                    {
                        list = new List<TriggerActivationResult>();
                        triggers.Add(activatedTrigger.ProcessingCommand, list);
                    }
                    list.Add(activatedTrigger);
                }
                return triggers;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates the exception that describes why the conversion is not successful: the first
        /// failed command is its inner exception.
        /// </summary>
        public Exception CreateConversionException()
        {
            ProcessingErrorResult error = FindError(Results);
            if (error != null)
                return new Exception(error.Description, error.Exception);
            foreach (TriggerActivationResult activatedTrigger in _activatedTriggers)
                return new Exception(activatedTrigger.Description);
            return new Exception(Description);
        }

        /// <summary>
        /// Returns the first error result among the results and their nested results.
        /// </summary>
        static ProcessingErrorResult FindError(ICollection<ProcessingResult> results)
        {
            if (results == null)
                return null;
            foreach (ProcessingResult result in results)
            {
                if (result is ProcessingErrorResult)
                    return (ProcessingErrorResult)result;
                CompositeProcessingResult compositeResult = result as CompositeProcessingResult;
                if (compositeResult != null)
                {
                    ProcessingErrorResult error = FindError(compositeResult.Results);
                    if (error != null)
                        return error;
                }
            }
            return null;
        }

        #endregion

    }
}
