using System.Collections.Generic;
using System.IO;

using Vintasoft.Imaging.Pdf.Processing.PdfA;
using Vintasoft.Imaging.Pdf.Tree.ColorSpaces;
using Vintasoft.Imaging.Processing;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// Adds a PDF/A output intent with an sRGB profile to the document of the colour spaces in use,
    /// when the document has none (device-dependent colour needs an output intent).
    /// </summary>
    public class ColorSpaceProcessingCommand : ProcessingCommand<IEnumerable<PdfColorSpace>>
    {
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Output intent of the colour spaces in use";
            }
        }

        /// <summary>
        /// Gets a value indicating whether the command can change its target.
        /// </summary>
        public override bool CanModifyTarget
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Adds the output intent to the document of the colour spaces.
        /// </summary>
        public override ProcessingResult Execute(IEnumerable<PdfColorSpace> target, ProcessingState processingState)
        {
            foreach (PdfColorSpace colorSpace in target)
            {
                if (!PdfAConverter.AddSrgbOutputIntent(colorSpace.Document, 4))
                    return new ProcessingErrorResult(this, target,
                        new FileNotFoundException("No sRGB ICC profile was found for the PDF/A output intent."));
                return new ProcessingTargetChangedResult(this, target);
            }
            return null;
        }
    }
}
