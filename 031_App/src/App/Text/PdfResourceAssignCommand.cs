using System.Collections.Generic;
using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;
// using Vintasoft.Imaging.Pdf.Tree.Shadings; (no type of this build stands in this namespace)

namespace App.Text
{
    /// <summary>
    /// Resources dictionary does not contain resource. The fix-up can change the resource dictionary.
    /// </summary>
    internal class PdfResourceAssignCommand : ProcessingCommand<PdfContentStreamResourcesProcessingParams>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfResourceAssignCommand"/> class.
        /// </summary>
        internal PdfResourceAssignCommand()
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
                return StringTable.DecodeText3263();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the command is applicable to specified target.
        /// </summary>
        /// <param name="target">Target to check.</param>
        /// <returns>
        /// A value indicating whether the target is valid.
        /// </returns>
        public override bool CanApplyTo(PdfContentStreamResourcesProcessingParams target)
        {
            // Both a resource dictionary and a resource name are needed before a resource can be
            // assigned.
            return target.Resources != null && target.ResourceName != null;
        }



        /// <summary>
        /// Executes the command for the specified content stream resources.
        /// </summary>
        /// <param name="target">The target content stream resources.</param>
        /// <param name="processingState">Processing state.</param>
        /// <returns>
        /// The processing result.
        /// </returns>
        public override ProcessingResult Execute(PdfContentStreamResourcesProcessingParams target, ProcessingState processingState)
        {
            // The node's current resources are read again here, since they may differ from the
            // ones the target was built with.
            PdfResources resources = target.TreeNode.GetResources();

            // A page with no resources entry of its own in its dictionary gets a new dictionary,
            // even if GetResources returned one.
            if (resources == null ||
                (target.TreeNode is PdfPage && !target.TreeNode.Dictionary.ContainsKey(PdfNameConstants.CachedPdfString301)))
            {
                resources = new PdfResources(target.TreeNode.Document);
            }

            // When the resources are the same object as the target's, nothing is changed and the
            // result is null.
            if (resources != target.Resources)
            {
                target.SetResources(resources);
                // The resource is added after SetResources, so it lands in the dictionary now
                // attached to the node.
                resources.AddResource(target.ResourceName, target.Resource);
                return new ProcessingTargetChangedResult(this, target);
            }

            return null;
        }

        #endregion

    }
}
