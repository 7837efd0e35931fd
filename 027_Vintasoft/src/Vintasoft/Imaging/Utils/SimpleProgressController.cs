using System;

namespace Vintasoft.Imaging.Utils {
    /// <summary>
    /// Simple progress controller, where delegate object encapsulates a method that has one
    /// parameter and is passed by value.
    /// </summary>
    public class SimpleProgressController : IProgressController {
        /// <summary>
        /// Amount of operation stages.
        /// </summary>
        int stageCount;

        /// <summary>
        /// Amount of steps on current stage.
        /// </summary>
        int stepCount;

        /// <summary>
        /// Number of the current step.
        /// </summary>
        int currentStep;

        /// <summary>
        /// Source of the progress.
        /// </summary>
        object progressSource;

        /// <summary>
        /// Progress of previous stage.
        /// </summary>
        double previousProgress;

        /// <summary>
        /// The last reported progress.
        /// </summary>
        double sentProgress;

        /// <summary>
        /// The total progress of processed stages.
        /// </summary>
        double totalProgress;

        /// <summary>
        /// The weight of the latest processed stage.
        /// </summary>
        double stageWeight;

        /// <summary>
        /// The delegate that handles the progress.
        /// </summary>
        EventHandler<ProgressEventArgs> progressDelegate;

        /// <summary>
        /// True if operation is canceled; otherwise false.
        /// </summary>
        bool canceled = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleProgressController"/> class.
        /// </summary>
        /// <param name="progressDelegate">Delegate object encapsulates a method that handles
        /// progress of operation.</param>
        public SimpleProgressController(EventHandler<ProgressEventArgs> progressDelegate) {
            // A null delegate is rejected here so that NextStage, NextStep and Finish can invoke
            // progressDelegate without checking it each time.
            if (progressDelegate == null)
                throw new ArgumentNullException();

            this.progressDelegate = progressDelegate;
        }

        /// <summary>
        /// Gets a value indicating whether operation is canceled.
        /// </summary>
        public bool IsCanceled {
            get {
                return canceled;
            }
        }

        /// <summary>
        /// Starts the progress controller operation with specified count of operation stages.
        /// </summary>
        /// <param name="count">Count of operation stages.</param>
        public void Start(int count) {
            // Start must be called before any stage; NextStage divides by stageCount, so a zero
            // count gives an infinite total, and NextStep throws instead.
            stageCount = count;
            totalProgress = 0;
            // Both markers start at -1 so that the first stage, which lifts the total by at least
            // 1, always passes the "advanced by 1" test and reports 0.
            previousProgress = -1;
            sentProgress = -1;
            // Reset here so a controller canceled in one operation can be reused for the next.
            canceled = false;
        }

        /// <summary>
        /// Goes to next stage of progress controller.
        /// </summary>
        /// <param name="source">Source of the progress.</param>
        /// <param name="canCancel">Value indicating whether operation can be canceled.</param>
        public bool NextStage(object source, bool canCancel) {
            return NextStage(source, 1, canCancel);
        }

        /// <summary>
        /// Goes to next stage of progress controller.
        /// </summary>
        /// <param name="source">Source of the progress.</param>
        /// <param name="weight">Weight of the stage.</param>
        /// <param name="canCancel">Value indicating whether operation can be canceled.</param>
        public bool NextStage(object source, double weight, bool canCancel) {
            progressSource = source;
            stageWeight = weight;
            double prevProgress = totalProgress;
            // Each stage adds weight/stageCount of the whole; with 4 stages of weight 1 the total
            // climbs 25, 50, 75, 100.
            totalProgress += weight * 100 / stageCount;
            
            // Once canceled, cancelable stages stop at once; the total was already advanced, so
            // the last step's progress still accounts for this stage.
            if (canCancel && canceled)
                return false;

            // Events are sent only when progress moves by at least one whole percent, which limits
            // how often the handler is called.
            if (totalProgress - sentProgress >= 1) {
                previousProgress = prevProgress;
                // The reported value is the progress at the start of this stage, not its end; with
                // 4 stages the second call reports 25.
                sentProgress = Math.Round(prevProgress);

                ProgressEventArgs args = new ProgressEventArgs((int)sentProgress, canCancel);
                progressDelegate(source, args);
                // Cancel is read only for cancelable events, so a handler cannot stop a stage that
                // was declared non-cancelable.
                if (canCancel) {
                    if (args.Cancel) {
                        canceled = true;
                        return false;
                    }
                    return true;
                } 
            }
            return true;
        }

        /// <summary>
        /// Starts the steps of current stage.
        /// </summary>
        /// <param name="count">Amount of steps on current stage.</param>
        public void StartSteps(int count) {
            // Steps divide the current stage's share; StartSteps is meant to follow NextStage,
            // whose weight and total it relies on.
            stepCount = count;
            currentStep = 0;
        }

        /// <summary>
        /// Goes to next step of current stage.
        /// </summary>
        /// <param name="source">Source of the progress.</param>
        /// <param name="canCancel">Value indicating whether operation can be canceled.</param>
        public bool NextStep(object source, bool canCancel) {
            if (canCancel && canceled)
                return false;
            
            // Without a started operation the step arithmetic below would divide by zero.
            if (stageCount == 0)
                throw new InvalidOperationException();

            // The first step reports nothing, because the stage start was already reported by
            // NextStage.
            if (currentStep > 0) {
                double ds = stageWeight * 100 / stageCount;
                // Progress is interpolated inside the stage: with a 25% stage ending at 50 and
                // step 2 of 4, p = round(50 - 25 * 0.5) = 38.
                double p = Math.Round(totalProgress - ds * (1 - (double)currentStep / stepCount));

                // The second test keeps a step from reporting within one percent of the stage end,
                // which is left for the next NextStage or Finish.
                if (p - sentProgress >= 1 && totalProgress - p >= 1) {
                    sentProgress = p;
                    ProgressEventArgs args = new ProgressEventArgs((int)p, canCancel);
                    progressDelegate(progressSource, args);
                    if (canCancel) {
                        // The step counter advances before Cancel is checked so it stays in step
                        // even when the call returns false.
                        currentStep++;
                        if (canCancel) {
                            if (args.Cancel) {
                                canceled = true;
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            currentStep++;
            return true;
        }

        /// <summary>
        /// Finish current operation stage steps.
        /// </summary>
        /// <param name="source">Source of the progress.</param>
        public void FinishSteps(object source) {
        }

        /// <summary>
        /// Finalizes the progress controller operation.
        /// </summary>
        /// <param name="source">Source of the progress.</param>
        public void Finish(object source) {
            // Finish always tops up to 100 unless canceled, so handlers see a final 100 even when
            // rounding or skipped events stopped short of it.
            if (!canceled && sentProgress != 100) {
                sentProgress = 100;
                // The final event is not cancelable; the operation is already complete at this
                // point.
                progressDelegate(source, new ProgressEventArgs(100, false));
            }
        }
    }
}
