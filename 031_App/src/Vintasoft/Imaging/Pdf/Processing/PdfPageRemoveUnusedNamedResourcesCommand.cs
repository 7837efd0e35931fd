using System.Reflection;
using App.Text;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
using Vintasoft.Imaging;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Removes unused named resources in PDF page.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfPageRemoveUnusedNamedResourcesCommand : PdfPageProcessingCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageRemoveUnusedNamedResourcesCommand"/> class.
        /// </summary>
        public PdfPageRemoveUnusedNamedResourcesCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name comes from the string table on every read and is not cached.
                return StringTable.DecodeText3283();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Executes the command for the specified PDF page.
        /// </summary>
        /// <param name="target">The target PDF page.</param>
        /// <param name="processingState">Processing state.</param>
        /// <returns>
        /// The result.
        /// </returns>
        public override ProcessingResult Execute(PdfPage target, ProcessingState processingState)
        {
            // Null means the page was left unchanged.
            ProcessingResult processingResult = null;

            // A changed-target result is made only when a resource was really removed.
            if (target.RemoveUnusedNamedResources(false))
                processingResult = new ProcessingTargetChangedResult(this, target);

            return processingResult;
        }

        #endregion


    }
}
