using Vintasoft.Imaging.Pdf.Tree;
// using Vintasoft.Imaging.Pdf.Tree.Actions; (no type of this build stands in this namespace)

namespace Vintasoft.Imaging.Pdf
{
    /// <summary>
    /// Class used for executing the standard PDF actions and PDF triggers.
    /// </summary>
    public class PdfActionExecutor : PdfActionExecutorBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfActionExecutor"/> class.
        /// </summary>
        public PdfActionExecutor()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the PDF action.
        /// </summary>
        /// <param name="action">The PDF action.</param>
        /// <param name="args">The arguments of PDF action.</param>
        /// <returns>
        /// <b>True</b> if action is executed successfully; otherwise, <b>false</b>.
        /// </returns>
        public override bool  ExecuteAction(PdfAction action, PdfTriggerEventArgs args)
        {
            // Runs the action itself; a null action throws here. ExecuteActionSequence never
            // passes null.
            return action.Execute();
        }

        #endregion

    }
}
