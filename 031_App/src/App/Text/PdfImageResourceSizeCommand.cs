using Vintasoft.Imaging.Pdf.Processing;
using Vintasoft.Imaging.Pdf.Tree;
using Vintasoft.Imaging.Processing;

namespace App.Text
{
    /// <summary>
    /// A command that ensures the correct dimensions of the resource image in the PDF document.
    /// </summary>
    internal class PdfImageResourceSizeCommand : ProcessingCommand<PdfImageResourceAsImageDecoderProcessingParams>
    {
        internal PdfImageResourceSizeCommand()
        {
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        /// <value>
        /// Name of the command.
        /// </value>
        public override string Name
        {
            get
            {
                return StringTable.DecodeText3243();
            }
        }

        /// <summary>
        /// Executes processing of the <see cref="T:Vintasoft.Imaging.Pdf.PdfImageResource" />.
        /// </summary>
        /// <param name="target">Input target for processing.</param>
        /// <param name="processingState">An object that can be used for changing the processing flow.</param>
        /// <returns>
        /// Result of processing.
        /// </returns>
        public override ProcessingResult Execute(PdfImageResourceAsImageDecoderProcessingParams target, ProcessingState processingState)
        {
            // Only the first image of the decoder, index 0, is consulted; any further images it
            // reports are ignored.
            Vintasoft.Imaging.Codecs.Decoders.ImageInfo imageInfo = target.Decoder.GetImageInfo(0);
            // A mismatch in either dimension alone is enough to rewrite the stored size.
            if (target.ImageResource.Width != imageInfo.Width || target.ImageResource.Height != imageInfo.Height)
            {
                // Both dimensions are written, even when only one of them differed.
                target.ImageResource.SetWidth(imageInfo.Width);
                target.ImageResource.SetHeight(imageInfo.Height);
                // Reports that the stored size was changed.
                return new ProcessingTargetChangedResult(this, target);
            }
            // Sizes already match, so no change is reported.
            return null;
        }
    }
}
