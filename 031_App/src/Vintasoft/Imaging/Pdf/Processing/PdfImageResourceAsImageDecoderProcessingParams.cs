using Vintasoft.Imaging.Pdf.Tree;

namespace Vintasoft.Imaging.Pdf.Processing
{
    /// <summary>
    /// The parameters of image resource processing, where the image data is read by its decoder
    /// (for example the JPEG 2000 data of an image resource).
    /// </summary>
    public partial class PdfImageResourceAsImageDecoderProcessingParams
    {
        PdfImageResource _imageResource;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfImageResourceAsImageDecoderProcessingParams"/> class.
        /// </summary>
        /// <param name="imageResource">The image resource.</param>
        public PdfImageResourceAsImageDecoderProcessingParams(PdfImageResource imageResource)
        {
            _imageResource = imageResource;
        }

        /// <summary>
        /// Gets the image resource.
        /// </summary>
        public PdfImageResource ImageResource
        {
            get
            {
                return _imageResource;
            }
        }
    }
}
