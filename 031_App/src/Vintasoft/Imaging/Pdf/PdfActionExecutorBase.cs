using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.JavaScriptApi;
using Vintasoft.Imaging.Pdf.Tree;
// using Vintasoft.Imaging.Pdf.Tree.Actions; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Base class used for executing the PDF actions and triggers.
    /// </summary>
    public class PdfActionExecutorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfActionExecutorBase"/> class.
        /// </summary>
        protected PdfActionExecutorBase()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the specified PDF action.
        /// </summary>
        public void ExecuteActionSequence(PdfAction action, PdfTriggerEventArgs args)
        {
            // A null action does nothing.
            if (action == null)
                return;

            if (action.NextActions == null)
            {
                ExecuteAction(action, args);
                return;
            }

            // Runs the action tree depth-first in document order using an explicit stack, with no
            // recursion.
            Stack<PdfAction> actions = new Stack<PdfAction>();
            HashSet<PdfAction> executedActions = new HashSet<PdfAction>();
            actions.Push(action);

            while (actions.Count > 0)
            {
                action = actions.Pop();
                executedActions.Add(action);
                ExecuteAction(action, args);

                if (action.NextActions != null)
                {
                    // Children are pushed in reverse so the first next-action is popped first.
                    for (int i = action.NextActions.Count - 1; i >= 0; i--)
                    {
                        PdfAction nextAction = action.NextActions[i];
                        // Skips actions that are already waiting on the stack or were already
                        // executed.
                        if (!actions.Contains(nextAction) && !executedActions.Contains(nextAction))
                            actions.Push(nextAction);
                    }
                }
            }
        }

        /// <summary>
        /// Executes the PDF action.
        /// </summary>
        /// <param name="action">The PDF action.</param>
        /// <param name="args">The arguments of PDF action.</param>
        /// <returns>
        /// <b>True</b> if action is executed successfully; otherwise, <b>false</b>.
        /// </returns>
        public virtual bool ExecuteAction(PdfAction action, PdfTriggerEventArgs args)
        {
            // The base executor runs nothing and always reports failure; subclasses decide what
            // executes.
            return false;
        }

        /// <summary>
        /// Executes the PDF JavaScript API event.
        /// </summary>
        /// <param name="args">The arguments of PDF event.</param>
        /// <returns>
        /// <b>True</b> if event is executed successfully; otherwise, <b>false</b>.
        /// </returns>
        public virtual bool ExecuteJavaScriptApiEvent(PdfTriggerEventArgs args)
        {
            return false;
        }

        #endregion

    }
}
