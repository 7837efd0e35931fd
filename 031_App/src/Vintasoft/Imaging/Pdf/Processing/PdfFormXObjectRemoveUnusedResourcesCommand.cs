using System.Reflection;

using App.Text;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Removes unused named resources in PDF form XObject.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PdfFormXObjectRemoveUnusedResourcesCommand : ProcessingCommand<Tree.PdfFormXObjectResource>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFormXObjectRemoveUnusedResourcesCommand"/> class.
        /// </summary>
        public PdfFormXObjectRemoveUnusedResourcesCommand()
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
                return StringTable.DecodeText3273();
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Executes the command for the specified PDF form XObject.
        /// </summary>
        /// <param name="target">The target PDF form XObject.</param>
        /// <param name="processingState">Processing state.</param>
        /// <returns>
        /// The result.
        /// </returns>
        public override ProcessingResult Execute(Tree.PdfFormXObjectResource target, ProcessingState processingState)
        {
            // Null means no change; the caller gets a result only when resources were removed.
            ProcessingResult processingResult = null;

            // RemoveUnusedNamedResources returns true only when it changed the form's resources.
            if (target.RemoveUnusedNamedResources(false))
                processingResult = new ProcessingTargetChangedResult(this, target);

            return processingResult;
        }

        #endregion

    }
}
