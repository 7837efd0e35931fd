using System;
using System.Collections.Generic;
using System.Reflection;

using Vintasoft.Imaging.Pdf;
using Vintasoft.Imaging.Pdf.Tree;
// using Vintasoft.Imaging.Pdf.Tree.Actions; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
// using Vintasoft.Imaging.Pdf.Tree.ExtendedGraphicsStates; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FilterData; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Pdf.Tree.Fonts;
// using Vintasoft.Imaging.Pdf.Tree.Fonts.CMap; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.Cff; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.Encodings; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Fonts.TrueType; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FormFields; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Halftones; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.GraphicsObjects; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Interactive; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.References; (no type of this build stands in this namespace)
// using Vintasoft.Imaging.Pdf.Tree.Shadings; (no type of this build stands in this namespace)
using Vintasoft.Imaging.Processing;
// using Vintasoft.Imaging.Pdf.Tree.FunctionBasedShadings.Functions; (no type of this build stands in this namespace)
using Vintasoft.Imaging;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// A PDF page processing command.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class PdfPageProcessingCommand : Vintasoft.Imaging.Processing.ProcessingCommand<PdfPage>,
                                                            IProcessingCommand<VintasoftImage>, IProcessingCommand<ImageCollection>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageProcessingCommand"/> class.
        /// </summary>
        protected PdfPageProcessingCommand()
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Determines whether this processing command is applicable to specified target.
        /// </summary>
        /// <param name="target">Target to check.</param>
        /// <returns>
        /// A value indicating whether the target is valid.
        /// </returns>
        public override bool CanApplyTo(PdfPage target)
        {
            // Every page is accepted; a page with nothing unused simply gives a null result.
            return true;
        }




        /// <summary>
        /// Executes the command for the specified images collection.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="processingState">State of the processing.</param>
        /// <returns>
        /// The result.
        /// </returns>
        public virtual ProcessingResult Execute(ImageCollection target, ProcessingState processingState)
        {
            // The progress range is the image count, so each loop pass must call Next exactly
            // once.
            processingState.ProgressController.Start(this.Name, target.Count, this);
            // The finally block makes sure Finish runs even when a page command throws.
            try
            {
                List<ProcessingResult> results = new List<ProcessingResult>();
                for (int i = 0; i < target.Count; i++)
                {
                    // Next returning false means the run was cancelled; images already processed
                    // keep their changes.
                    if (!processingState.ProgressController.Next(true))
                        break;

                    // Calls the single-image overload, which finds the PDF page and reloads the
                    // image if the page changed.
                    ProcessingResult result = Execute(target[i], processingState);
                    if (result != null)
                        results.Add(result);
                }
                // An empty list gives null instead of an empty composite, matching the
                // single-target overloads.
                if (results.Count > 0)
                    return new CompositeProcessingResult(this, target, results);
                return null;
            }
            finally
            {
                processingState.ProgressController.Finish();
            }
        }


        /// <summary>
        /// Executes the command for the specified image.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="processingState">State of the processing.</param>
        /// <returns>
        /// The result.
        /// </returns>
        public virtual ProcessingResult Execute(VintasoftImage target, ProcessingState processingState)
        {
            // fuund PDF page, containing the image
            PdfPage page = PdfDocumentController.GetPageAssociatedWithImage(target);
            // An image that is not tied to a PDF page is skipped and gives no result.
            if (page == null)
                return null;

            ProcessingResult result = Execute(page, processingState);

            // if target is modified
            if (result is ProcessingTargetChangedResult)
            {
                // reload image
                target.Reload(true);
            }

            return result;
        }

        #endregion

    }
}
