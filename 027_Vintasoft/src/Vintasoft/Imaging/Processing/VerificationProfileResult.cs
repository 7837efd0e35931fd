using System.Collections.Generic;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Result of a verification profile: the results of its commands and the triggers that were activated.
    /// </summary>
    public class VerificationProfileResult : CompositeProcessingResult
    {

        #region Fields

        ICollection<TriggerActivationResult> _activatedTriggers;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationProfileResult"/> class.
        /// </summary>
        /// <param name="verificationProfile">The verification profile.</param>
        /// <param name="target">The verified target.</param>
        /// <param name="results">The results of the verification commands.</param>
        /// <param name="activatedTriggers">The activated triggers.</param>
        public VerificationProfileResult(IProcessingCommandInfo verificationProfile, object target,
            ICollection<ProcessingResult> results, ICollection<TriggerActivationResult> activatedTriggers)
            : base(verificationProfile, target, results)
        {
            _activatedTriggers = activatedTriggers;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets a value indicating whether the target passed the verification, that is, no trigger was activated.
        /// </summary>
        public bool IsPassed
        {
            get
            {
                return _activatedTriggers.Count == 0;
            }
        }

        #endregion

    }
}
