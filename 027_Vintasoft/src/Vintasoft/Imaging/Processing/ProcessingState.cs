using System;
using System.Collections.Generic;
using System.Threading;

using Vintasoft.Imaging.Utils;

namespace Vintasoft.Imaging.Processing
{
    /// <summary>
    /// Processing state that is shared between processing commands when they are executed.
    /// </summary>
    public class ProcessingState : IDisposable
    {
        #region Fields

        /// <summary>
        /// When true, an Important trigger stops processing by throwing instead of only raising
        /// TriggerActivated.
        /// </summary>
        bool throwTriggerActivatedException;
        bool storePredicateResults;
        /// <summary>
        /// Cache keyed first by command, then by target; the inner map uses the target's own
        /// equality, so equal targets share one entry.
        /// </summary>
        Dictionary<IProcessingCommandInfo, Dictionary<object, ProcessingResult>> cachedCommandResults = new Dictionary<IProcessingCommandInfo, Dictionary<object, ProcessingResult>>();

        /// <summary>
        /// Either supplied by a constructor or created lazily by ProgressController; the
        /// progress-handler constructor leaves it null.
        /// </summary>
        IActionProgressController progressController;

        /// <summary>
        /// Progress event handler.
        /// </summary>
        EventHandler<ProgressEventArgs> progress;

        /// <summary>
        /// Trigger activated event handler.
        /// </summary>
        EventHandler<TriggerActivatedEventArgs> triggerActivated;

        /// <summary>
        /// Progress event.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress
        {
            // Lock-free subscribe: combine into a new delegate and publish it only if no other
            // thread changed the field meanwhile, else retry.
            add
            {
                EventHandler<ProgressEventArgs> initialValue;
                EventHandler<ProgressEventArgs> computedValue;
                do
                {
                    initialValue = this.progress;
                    EventHandler<ProgressEventArgs> newValue = (EventHandler<ProgressEventArgs>)Delegate.Combine(initialValue, value);
                    computedValue = Interlocked.CompareExchange(ref this.progress, newValue, initialValue);
                }
                while (computedValue != initialValue);
            }
            // Same compare-and-retry loop as add, so a concurrent add or remove is never lost.
            remove
            {
                EventHandler<ProgressEventArgs> initialValue;
                EventHandler<ProgressEventArgs> computedValue;
                do
                {
                    initialValue = this.progress;
                    EventHandler<ProgressEventArgs> newValue = (EventHandler<ProgressEventArgs>)Delegate.Remove(initialValue, value);
                    computedValue = Interlocked.CompareExchange(ref this.progress, newValue, initialValue);
                }
                while (computedValue != initialValue);
            }
        }

        /// <summary>
        /// Occurs when trigger was activated.
        /// </summary>
        public event EventHandler<TriggerActivatedEventArgs> TriggerActivated
        {
            // Lock-free subscribe using the same compare-and-retry pattern as Progress.
            add
            {
                EventHandler<TriggerActivatedEventArgs> initialValue;
                EventHandler<TriggerActivatedEventArgs> computedValue;
                do
                {
                    initialValue = this.triggerActivated;
                    EventHandler<TriggerActivatedEventArgs> newValue = (EventHandler<TriggerActivatedEventArgs>)Delegate.Combine(initialValue, value);
                    computedValue = Interlocked.CompareExchange(ref this.triggerActivated, newValue, initialValue);
                }
                while (computedValue != initialValue);
            }
            // Lock-free unsubscribe; removing a handler that was never added leaves the field
            // unchanged.
            remove
            {
                EventHandler<TriggerActivatedEventArgs> initialValue;
                EventHandler<TriggerActivatedEventArgs> computedValue;
                do
                {
                    initialValue = this.triggerActivated;
                    EventHandler<TriggerActivatedEventArgs> newValue = (EventHandler<TriggerActivatedEventArgs>)Delegate.Remove(initialValue, value);
                    computedValue = Interlocked.CompareExchange(ref this.triggerActivated, newValue, initialValue);
                }
                while (computedValue != initialValue);
            }
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingState"/> class.
        /// </summary>
        public ProcessingState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingState"/> class.
        /// </summary>
        /// <param name="progressHandler">Utility object that controls the progress of the currently executing action.</param>
        public ProcessingState(EventHandler<ProgressEventArgs> progressHandler)
        {
            // A null handler is accepted and simply not subscribed.
            if (progressHandler != null)
                this.Progress += progressHandler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingState"/> class.
        /// </summary>
        /// <param name="progressController">Utility object that controls the progress of currently executing action.</param>
        public ProcessingState(IActionProgressController progressController)
        {
            // A controller passed here is used as is, so Progress handlers only fire if that
            // controller reports through this state.
            this.progressController = progressController;
        }
        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether an exception should be thrown,
        /// if the processing command has activated important trigger.
        /// </summary>
        /// <value>
        /// <b>True</b> - ThrowTriggerActivatedException is not null, and trigger
        /// severity is important: exception of type TriggerActivationException
        /// will be thrown;
        /// <br />
        /// <b>false</b> - in other cases.
        /// </value>
        public bool ThrowTriggerActivatedException
        {
            get
            {
                return this.throwTriggerActivatedException;
            }
            set
            {
                this.throwTriggerActivatedException = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether predicates should store activation action for each activation result.
        /// </summary>
        /// <value>
        /// <b>True</b> - predicates should store activation action;
        /// <br />
        /// <b>false</b> - predicates should not store activation action.
        /// </value>
        public bool StorePredicateResults
        {
            get
            {
                return storePredicateResults;
            }
            set
            {
                storePredicateResults = value;
            }
        }

        /// <summary>
        /// Gets an object that controls the progress of the currently executing action.
        /// </summary>
        /// <value>An object that controls the progress of the currently executing action.</value>
        public IActionProgressController ProgressController
        {
            get
            {
                // Double-checked creation: the outer test avoids locking once set, the inner one
                // stops two threads from each creating a controller.
                if (progressController == null)
                    lock (this)
                    {
                        if (progressController == null)
                            progressController = new ActionProgressController(
                                ActionProgressHandlers.CreateActionProgressHandler(OnProgressEvent));
                    }
                return this.progressController;
            }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Gets the cached processing result for specified processing command and its target.
        /// </summary>
        /// <param name="processingCommand">Processing command.</param>
        /// <param name="target">Processing target.</param>
        /// <param name="processingResult">State processing result if command with specified target was cached.</param>
        /// <returns>
        /// <b>True</b> - processing result was found and stored in <i>processingResult</i>;
        /// <br />
        /// <b>false</b> - processing result was not found and cached.
        /// </returns>
        public bool TryGetCachedResult(IProcessingCommandInfo processingCommand, object target, out ProcessingResult processingResult)
        {
            // All cache access locks the outer dictionary, so the inner dictionaries are guarded
            // by the same lock.
            lock (cachedCommandResults)
            {
                // Reset first so the out value is null on every false return.
                processingResult = null;
                Dictionary<object, ProcessingResult> dict;
                if (!cachedCommandResults.TryGetValue(processingCommand, out dict))
                    return false;

                // A stored null result still counts as found and returns true with a null value.
                if (!dict.TryGetValue(target, out processingResult))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Removes cached processing result for specified processing command and its target.
        /// </summary>
        /// <param name="processingCommand">Processing command.</param>
        /// <param name="target">Processing target.</param>
        /// <returns>
        /// <b>True</b> - processing result was found and removed from cache;
        /// <br />
        /// <b>false</b> - processing result was not found.
        /// </returns>
        public bool RemoveCachedResult(IProcessingCommandInfo processingCommand, object target)
        {
            // Removing disposes the cached result, so callers must not keep using a result after
            // removing it.
            lock (cachedCommandResults)
            {
                ProcessingResult cachedResult;
                Dictionary<object, ProcessingResult> dict;
                if (!cachedCommandResults.TryGetValue(processingCommand, out dict))
                    return false;

                if (!dict.TryGetValue(target, out cachedResult))
                    return false;

                // Null results may be stored, so dispose only non-null ones; the empty inner
                // dictionary for the command stays in place.
                if (cachedResult != null)
                    cachedResult.Dispose();
                dict.Remove(target);
                return true;
            }
        }

        /// <summary>
        /// Sets the cached processing result for specified processing command and its target.
        /// </summary>
        /// <param name="processingCommand">Processing command.</param>
        /// <param name="target">Processing target.</param>
        /// <param name="processingResult">Processing result.</param>
        public void SetCachedResult(IProcessingCommandInfo processingCommand, object target, ProcessingResult processingResult)
        {
            lock (cachedCommandResults)
            {
                Dictionary<object, ProcessingResult> dict;
                if (!cachedCommandResults.TryGetValue(processingCommand, out dict))
                {
                    // Inner dictionaries are created on first store and never removed, only
                    // cleared by Dispose.
                    dict = new Dictionary<object, ProcessingResult>();
                    cachedCommandResults[processingCommand] = dict;
                }

                ProcessingResult cachedResult = null;
                if (dict.TryGetValue(target, out cachedResult))
                    if (cachedResult != null && !object.ReferenceEquals(cachedResult, processingResult))
                        cachedResult.Dispose();

                // Storing null is allowed and counts as a cached entry.
                dict[target] = processingResult;
            }
        }

        /// <summary>
        /// Releases all resources used by this ProcessingState instance.
        /// </summary>
        public void Dispose()
        {
            // Disposes every cached result; unlike the cache methods this runs without the lock,
            // so it must not overlap them.
            foreach (Dictionary<object, ProcessingResult> cachedResults in cachedCommandResults.Values)
            {
                foreach (ProcessingResult result in cachedResults.Values)
                {
                    if (result != null)
                        result.Dispose();
                }
            }
            // After clearing, the state can still cache new results.
            cachedCommandResults.Clear();
        }

        #endregion

        #region PROTECTED

        /// <summary>
        /// Raises the <see cref="Progress"/> event.
        /// </summary>
        /// <param name="e">An <see cref="ProgressEventArgs"/> that contains the event data.</param>
        protected virtual void OnProgress(ProgressEventArgs e)
        {
            // Copying the field first would avoid a race with a concurrent unsubscribe between the
            // test and the call.
            if (progress != null)
                progress(this, e);
        }

        /// <summary>
        /// Raises the <see cref="TriggerActivated"/> event.
        /// </summary>
        /// <param name="e">An <see cref="TriggerActivatedEventArgs"/> that contains the event data.</param>
        protected virtual void OnTriggerActivated(TriggerActivatedEventArgs e)
        {
            if (triggerActivated != null)
                triggerActivated(this, e);
        }

        #endregion

        #region INTERNAL

        /// <summary>
        /// Notifies that a trigger was activated.
        /// </summary>
        /// <param name="result">Activation result that was activated.</param>
        internal void NotifyTriggerActivated(TriggerActivationResult result)
        {
            // With throwing on, an Important trigger throws before the event is raised, so
            // TriggerActivated handlers never see it.
            if (ThrowTriggerActivatedException)
                if (result.Severity == TriggerSeverity.Important)
                    throw new TriggerActivationException(result);
            OnTriggerActivated(new TriggerActivatedEventArgs(result));
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Progress event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="ProgressEventArgs"/> that contains the event data.</param>
        void OnProgressEvent(object sender, ProgressEventArgs e)
        {
            // Adapter passed to the action progress handler; forwards to the overridable
            // OnProgress.
            OnProgress(e);
        }

        #endregion

        #endregion

    }
}
