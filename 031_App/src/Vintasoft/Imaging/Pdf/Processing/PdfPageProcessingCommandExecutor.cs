using System;
using System.Collections.Generic;

using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Class for applying the command to every PDF page.
    /// </summary>
    public class PdfPageProcessingCommandExecutor : CompositeProcessingCommand<PdfPage>, IProcessingCommand<PdfDocument>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageProcessingCommandExecutor"/> class.
        /// </summary>
        /// <param name="commands">The commands for execution.</param>
        public PdfPageProcessingCommandExecutor(IEnumerable<IProcessingCommand<PdfPage>> commands)
            : this(@"Page Commands Executor", commands)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageProcessingCommandExecutor"/> class.
        /// </summary>
        /// <param name="commands">The commands for execution.</param>
        public PdfPageProcessingCommandExecutor(params IProcessingCommand<PdfPage>[] commands)
            : this(@"Page Commands Executor", commands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageProcessingCommandExecutor"/> class.
        /// </summary>
        /// <param name="name">The name of command.</param>
        /// <param name="commands">The commands for execution.</param>
        public PdfPageProcessingCommandExecutor(string name, IEnumerable<IProcessingCommand<PdfPage>> commands)
            : base(name, commands)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageProcessingCommandExecutor"/> class.
        /// </summary>
        /// <param name="name">The name of command.</param>
        /// <param name="commands">The commands for execution.</param>
        public PdfPageProcessingCommandExecutor(string name, params IProcessingCommand<PdfPage>[] commands)
            : base(name, commands)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Executes the commands with specified state.
        /// </summary>
        /// <param name="target">The target to execute command.</param>
        /// <param name="processingState">The processing state.</param>
        /// <returns>
        /// Processing result.
        /// </returns>
        public ProcessingResult Execute(PdfDocument target, ProcessingState processingState)
        {
            ICollection<ProcessingResult> results = null;
            // Progress uses one step per page; the controller is always finished in the finally
            // block, even on exceptions.
            processingState.ProgressController.Start(Name, target.Pages.Count, this);
            try
            {
                foreach (PdfPage page in target.Pages)
                {
                    // Stops when the progress controller refuses the next step, for example on
                    // cancellation. Pages already processed keep their changes.
                    if (!processingState.ProgressController.Next(true))
                        break;
                    ExecuteCommands(page, ref results, processingState);
                }
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
            // Null means no page command produced a result, which includes a document with no
            // pages.
            if (results == null)
                return null;
            return CreateCompositeResult(target, results);
        }

        #endregion

    }
}
