namespace Vintasoft.Imaging.Utils
{
    /// <summary>
    /// A progress controller that reports the stages of a nested action as the steps of one stage
    /// of a destination progress controller.
    /// </summary>
    internal class ProgressStepsController : IProgressController
    {
        IProgressController _destProgressController;

        object _destStageSource;

        internal ProgressStepsController(IProgressController destProgressController, object destStageSource)
        {
            _destProgressController = destProgressController;
            _destStageSource = destStageSource;
        }

        public bool IsCanceled
        {
            get { return _destProgressController.IsCanceled; }
        }

        public void Start(int count)
        {
            _destProgressController.StartSteps(count);
        }

        public bool NextStage(object source, double weight, bool canCancel)
        {
            return _destProgressController.NextStep(_destStageSource, canCancel);
        }

        public bool NextStage(object source, bool canCancel)
        {
            return _destProgressController.NextStep(_destStageSource, canCancel);
        }

        /// <summary>
        /// The steps of a nested stage are finer than the destination reports; they only check
        /// the cancelation.
        /// </summary>
        public void StartSteps(int count)
        {
        }

        public bool NextStep(object source, bool canCancel)
        {
            return !(canCancel && IsCanceled);
        }

        public void FinishSteps(object source)
        {
        }

        public void Finish(object source)
        {
            _destProgressController.FinishSteps(_destStageSource);
        }
    }
}
